/*
 * Serializable exception offering parameterless and message constructors. Its protected
 * constructor hands SerializationInfo and StreamingContext to Exception when an instance is
 * deserialized.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.Rest.Exceptions
{
	[SerializationMarker]
	[Serializable]
	public class RestForbiddenException : Exception
	{
		public RestForbiddenException()
		{
		}

		public RestForbiddenException(string message)
			: base(message)
		{
		}

		protected RestForbiddenException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
