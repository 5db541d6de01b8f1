/*
 * Carries one dispatcher result: the raw-frame writer, which defaults to null, and a new
 * decoded-frame reader for each subscriber.
 */
namespace FrameDecoding
{
	using System.Collections.Generic;
	using Contracts;

	class ReaderBatch
	{
		private readonly RawFrameWriter writer;
		private readonly Dictionary<DecoderSubscriber, DecodedFrameReader> readers;

		public RawFrameWriter GetWriter() => this.writer;

		public Dictionary<DecoderSubscriber, DecodedFrameReader> GetReaders() => this.readers;

		public ReaderBatch(Dictionary<DecoderSubscriber, DecodedFrameReader> readers, RawFrameWriter writer = null)
		{
			this.writer = writer;
			this.readers = readers;
		}
	}
}
