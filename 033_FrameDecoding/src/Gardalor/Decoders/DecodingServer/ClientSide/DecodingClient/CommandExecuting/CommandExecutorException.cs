/*
 * Exception type for command execution failures. It has the standard constructors, including the
 * serialization constructor that a Serializable exception needs to be deserialized.
 */
namespace Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.CommandExecuting
{
	using System;
	using System.Runtime.Serialization;
	using BufferContracts;

	[Serializable]
	[ErrorReporting]
	class CommandExecutorException : Exception
	{
		public CommandExecutorException()
		{
		}

		public CommandExecutorException(string message) : base(message)
		{
		}

		public CommandExecutorException(string message, Exception inner) : base(message, inner)
		{
		}

		protected CommandExecutorException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
