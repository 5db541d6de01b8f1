/*
 * Wraps a stream in the base-class buffer and hands out each read as one ByteBuffer, with no
 * package parsing.
 */
using System;
using System.IO;

namespace Mp4Boxes
{
	[Obsolete("Устарело от 01.10.2014. Следует использоавть Stream.Read для упрощения понимания кода")]
	public class SimplestStreamParser : FrameParserBase
	{
		#region NewRegion

		public override Basic.Parsing.TransportLevel.ParserType ParserType
		{
			get { return Basic.Parsing.TransportLevel.ParserType.SimplestLoader; }
		}

		public SimplestStreamParser(Stream stream)
		{
			this.stream = stream;
		}

		public ByteBuffer PrepareBuffer()
		{
			ReadMore(102400);
			buffer.Offset = readPosition;
			buffer.Length = writePosition;
			// Positions reset to zero once the window is taken, so the next call reuses the same
			// buffer object from the start.
			readPosition = 0;
			writePosition = 0;
			availableBytes = writePosition - readPosition;
			return buffer;
		}

		#endregion NewRegion
	}
}
