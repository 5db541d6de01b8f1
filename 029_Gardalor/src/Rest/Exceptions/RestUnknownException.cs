/*
 * Serializable exception built only from a message string. Its protected constructor lets
 * Exception restore the state during deserialization.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.Rest.Exceptions
{
	
	[SerializationMarker]
	[Serializable]
	public class RestUnknownException : Exception
	{
		public RestUnknownException(string msg)
			: base(msg)
		{
		}

		protected RestUnknownException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
