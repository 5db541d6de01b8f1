/*
 * Opens the writing side of the raw-frame shared-memory region, named "RawFrames_" plus writerId
 * as 32 hex digits. It also builds a RawFrameSerializer over a fixed memory layout. Close disposes
 * the writer.
 */
namespace FrameDecoding
{
	using System;
	using Gardalor.Decoders.DecodingServer.Common.SharedMemory;

	partial class RawFrameWriter
	{
		private readonly int gzipThreshold;
		private readonly RawFrameSerializer pool;
		private readonly ISharedMemoryWriter tuning;
		private readonly int timeout;
		private byte[] buffer = new byte[0];

		public RawFrameWriter(Guid writerId, int gzipThreshold, int canWriteRememberer, TimeSpan timeout,
			ISharedMemoryFactory buffersFactory)
		{
			if (writerId == Guid.Empty)
				throw new ArgumentException(nameof(writerId));

			if (buffersFactory == null)
				throw new ArgumentNullException(nameof(buffersFactory));

			this.gzipThreshold = gzipThreshold;
			// The cast truncates fractional milliseconds, so 1.9 ms becomes 1.
			this.timeout = (int)timeout.TotalMilliseconds;
			var layout = MemoryLayoutFactory.Create(16777216L, 524288);
			this.pool = new RawFrameSerializer(layout);
			this.tuning = buffersFactory.OpenWriter($"RawFrames_{writerId:N}", SharedMemoryFileMode.OpenExisting, gzipThreshold, canWriteRememberer);
		}

		public void Close() => this.tuning.Dispose();
	}
}
