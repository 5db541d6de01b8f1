/*
 * Defines a serializable application exception for unsupported cases; it has no parameterless
 * constructor, so callers always supply a message, and its serialization constructor supports
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Basic.Exceptions
{
	[Serializable]
	public class UnsupportedException : ApplicationException
	{
		public UnsupportedException(string message) : base(message)
		{
		}

		public UnsupportedException(string message, Exception inner) : base(message, inner)
		{
		}

		protected UnsupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
