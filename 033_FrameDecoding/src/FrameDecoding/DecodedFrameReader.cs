/*
 * Reads decoded frames for one subscriber from a shared-memory region. TryRead takes one
 * referenced frame, and ReadFrameResult treats its first four bytes as an Int32 status; only when
 * that status is Success does it deserialize the bytes after them through FrameCopier. The
 * referenced frame and its data view are disposed once the result is built. Shared-memory access
 * failures become DecodedFrameReaderException, which FrameDecodingChannel answers by resetting its
 * connection.
 */
namespace FrameDecoding
{
	using System;
	using Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.DecodedFramesReading;

	class DecodedFrameReader
	{
		private readonly FrameCopier frameCopier;
		private readonly ISharedMemoryReader reader;

		/// <summary>
		/// The region name is "DecodedFrames_" plus readerId as 32 hex digits without hyphens, and
		/// an empty Guid is rejected before anything is opened.
		/// </summary>
		public DecodedFrameReader(Guid readerId, int gzipThreshold, int canWriteRememberer, ISharedMemoryFactory buffersFactory)
		{
			if (readerId == Guid.Empty)
				throw new ArgumentException(nameof(readerId));

			if (buffersFactory == null)
				throw new ArgumentNullException(nameof(buffersFactory));

			this.frameCopier = new FrameCopier();
			this.reader = buffersFactory.OpenReader($"DecodedFrames_{readerId:N}", Gardalor.Decoders.DecodingServer.Common.SharedMemory.SharedMemoryFileMode.OpenExisting, gzipThreshold, canWriteRememberer);
		}

		public void CloseReader() => this.reader.Dispose();

		public bool TryRead(out DecodedFrameResult p)
		{
			try
			{
				IReferencedFrame referencedFrame;

				if (this.reader.TryGetFrame(out referencedFrame))
				{
					using (referencedFrame)
					{
						p = this.ReadFrameResult(referencedFrame);
					}

					return true;
				}
				// With no frame available, the out value is a ViewingError result with no frame
				// and the method returns false.
				p = new DecodedFrameResult(Gardalor.DecodingSystem.DecodedFrameStatus.ViewingError, null);
			}
			catch (Gardalor.DecodingProviding.SharedMemoryAccessException exception)
			{
				throw new DecodedFrameReaderException("The file is destroyed by the decoding server." +
				                                      "Most likely the decoding server is restarted.", exception);
			}

			return false;
		}

		private DecodedFrameResult ReadFrameResult(IReferencedFrame p)
		{
			Gardalor.DecodingSystem.DecodedFrameStatus statusViatoKey;

			using (var decodedFrameSizeKestBuffer = p.GetFrameData())
			{
				// Fewer than four bytes cannot hold the status, so the frame is reported as a
				// ViewingError instead of being read.
				if (decodedFrameSizeKestBuffer.Length < 4)
					return new DecodedFrameResult(Gardalor.DecodingSystem.DecodedFrameStatus.ViewingError, null);

				statusViatoKey =
					(Gardalor.DecodingSystem.DecodedFrameStatus)System.Runtime.InteropServices.Marshal.ReadInt32(
						decodedFrameSizeKestBuffer.Pointer);
			}

			if (statusViatoKey == Gardalor.DecodingSystem.DecodedFrameStatus.Success)
				using (var frameData = p.Slice(4))
				{
					try
					{
						var frame = this.frameCopier.Deserialize(frameData);

						return new DecodedFrameResult(statusViatoKey, frame);
					}
					catch (Gardalor.Decoders.DecodingServer.Common.Serializing.DecodedFrameSerializerException exception)
					{
						throw new Gardalor.Decoders.DecodingServer.Common.Serializing.DecodedFrameSerializerException(
							"Frame Reseserialization Error", exception);
					}
				}

			return new DecodedFrameResult(statusViatoKey, null);
		}
	}
}
