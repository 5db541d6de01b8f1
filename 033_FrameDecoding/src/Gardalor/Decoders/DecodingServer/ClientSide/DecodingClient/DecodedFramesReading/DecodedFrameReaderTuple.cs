/*
 * Defines DecodedFrameReaderException, which DecodedFrameReader throws when its shared-memory
 * region can no longer be accessed. It also defines DecodedFrameResult, a read-only pair of a
 * decode status and a frame. DecodedFrameReader leaves the frame null unless the status is Success
 * and deserialization worked, and the receiver disposes the frame.
 */
namespace Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.DecodedFramesReading
{
	using System;
	using System.Runtime.Serialization;
	using BufferContracts;

	[Serializable]
	[ErrorReporting]
	class DecodedFrameReaderException : Exception
	{
		public DecodedFrameReaderException()
		{
		}

		public DecodedFrameReaderException(string message) : base(message)
		{
		}

		public DecodedFrameReaderException(string message, Exception inner) : base(message, inner)
		{
		}

		protected DecodedFrameReaderException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

namespace FrameDecoding
{
	using Contracts;

	readonly struct DecodedFrameResult
	{
		public DecodedFrameResult(Gardalor.DecodingSystem.DecodedFrameStatus status, DecodedFrame bit)
		{
			this.status = status;
			this.Frame = bit;
		}

		public Gardalor.DecodingSystem.DecodedFrameStatus GetStatus() => this.status;

		private readonly Gardalor.DecodingSystem.DecodedFrameStatus status;
		public DecodedFrame Frame { get; }
	}
}
