/*
 * Describes how a synchronization context behaves, as bit flags that can be combined, each held in
 * its own bit so that values can be ORed together and tested separately.
 */
namespace Common.NetCore.Debian.ExecutionContext
{
	using System;

	/// <summary>
	/// Standard sets all five bits, giving 0x1F, and None is zero, so HasFlag(None) is true for
	/// every value.
	/// </summary>
	[Flags]
	internal enum SynchronizationContextProperties
	{
		/// <summary>
		///     No synchronization context.
		/// </summary>
		None = 0x00,

		/// <summary>
		///     Indicates that posting work to this context does not invoke it reentrantly.
		/// </summary>
		NonReentrantPost = 0x01,

		/// <summary>
		///     Indicates that sending work to this context does not invoke it reentrantly.
		/// </summary>
		NonReentrantSend = 0x02,

		/// <summary>
		///     Indicates that work sent to or posted to this context is performed synchronously.
		/// </summary>
		Synchronized = 0x04,

		/// <summary>
		///     Indicates that work sent to or posted to this context is processed one item at a time, in order.
		/// </summary>
		Sequential = 0x08,

		/// <summary>
		///     Indicates that this context is associated with a specific thread. The default one is not.
		/// </summary>
		SpecificAssociatedThread = 0x10,

		/// <summary>
		///     Combines all of the properties above.
		/// </summary>
		Standard = NonReentrantPost | NonReentrantSend | Synchronized | Sequential | SpecificAssociatedThread
	}
}
