/*
 * Serializable exception with parameterless and message constructors. The protected constructor
 * passes the serialization data to the base Exception during deserialization.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.Rest.Exceptions
{
	
	[SerializationMarker]
	[Serializable]
	public class RestNotFoundException : Exception
	{
		public RestNotFoundException()
		{
		}

		public RestNotFoundException(string message)
			: base(message)
		{
		}

		protected RestNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
