/*
 * Serializable exception that must be created with a message, since it has no parameterless
 * constructor. Its protected constructor serves deserialization.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.Rest.Exceptions
{
	
	[SerializationMarker]
	[Serializable]
	public class RestParsingException : Exception
	{
		public RestParsingException(string message)
			: base(message)
		{
		}

		protected RestParsingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
