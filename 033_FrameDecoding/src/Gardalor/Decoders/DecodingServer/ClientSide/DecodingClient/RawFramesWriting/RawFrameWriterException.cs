/*
 * Exception type that the decoding loop catches around raw-frame writes, logging it and resetting
 * the connection. It has the standard four constructors, including the serialization constructor.
 */
namespace Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.RawFramesWriting
{
	using System;
	using System.Runtime.Serialization;
	using BufferContracts;

	[Serializable]
	[ErrorReporting]
	class RawFrameWriterException : Exception
	{
		public RawFrameWriterException()
		{
		}

		public RawFrameWriterException(string message) : base(message)
		{
		}

		public RawFrameWriterException(string message, Exception inner) : base(message, inner)
		{
		}

		protected RawFrameWriterException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
