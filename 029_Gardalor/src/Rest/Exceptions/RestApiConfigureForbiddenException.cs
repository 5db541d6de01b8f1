/*
 * Serializable exception with parameterless and message constructors. The protected
 * SerializationInfo/StreamingContext constructor lets the base Exception restore an instance
 * during deserialization.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.Rest.Exceptions
{
	
	[SerializationMarker]
	[Serializable]
	public class RestApiConfigureForbiddenException : Exception
	{
		public RestApiConfigureForbiddenException()
		{
		}

		public RestApiConfigureForbiddenException(string message)
			: base(message)
		{
		}

		protected RestApiConfigureForbiddenException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
