/*
 * Serializable ExecuteException subtype marked as a config storage request type; its constructors
 * only forward to the base, including the protected one used for deserialization.
 */
using System;
using System.Runtime.Serialization;
using AccessRules;
using Gardalor;

namespace ConfigStorage.RequestProcessors
{
	[Serializable]
	[ConfigStorageRequest]
	public class ClientNotFoundExecuteException : ExecuteException
	{
		public ClientNotFoundExecuteException(string message) : base(message)
		{
		}

		public ClientNotFoundExecuteException(string message, Exception inner) : base(message, inner)
		{
		}

		protected ClientNotFoundExecuteException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
