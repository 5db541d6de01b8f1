/*
 * Exception for mobile push client errors, passing message and inner exception unchanged to
 * GardalorException.
 */
using Gardalor;

namespace RequestProcessors
{
	/// <summary>
	/// mobile push client exception
	/// </summary>
	class MobilePushException : GardalorException
	{
		public MobilePushException() { }

		public MobilePushException(string message) : base(message) { }

		public MobilePushException(string message, System.Exception innerException) : base(message, innerException) { }
	}
}
