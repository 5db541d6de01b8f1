/*
 * Holds a package description and a marker-based parser that splits a byte stream into packages.
 * PackageInfo carries what a caller-supplied header parser reads from the front of the window.
 * MarkerParserV1 feeds that parser each window of at least the full package length, reads on until
 * a matched package is complete, then passes the payload and stream type to the caller's handler.
 * On a prefix mismatch it jumps to the next marker, found either in the buffer or in fresh reads.
 */
using System;
using System.Threading;
using System.IO;
using Gardalor;
using Basic;
using Basic.Exceptions;

namespace Mp4Boxes
{
	[Obsolete("Следует пользоваться SingleParserV3 и IBaseHeader", false)]
	public class PackageInfo
	{
		private byte[] prefix;
		private int payloadOffset;
		private int headerLength;
		private int payloadLength;
		private int totalLength;
		private byte streamType;

		#region NewRegion

		/// <summary>
		/// Arguments are stored by position: first Prefix, then PayloadOffset, HeaderLength,
		/// PayloadLength, TotalLength and StreamType, whatever the parameter names say.
		/// </summary>
		public PackageInfo(byte[] streamTypeByte, int packageCountNumberStart, int packageCountNumberLen, int packageNumberStart, int fullPackageLength, byte streamType)
		{
			prefix = streamTypeByte;
			payloadOffset = packageCountNumberStart;
			headerLength = packageCountNumberLen;
			payloadLength = packageNumberStart;
			totalLength = fullPackageLength;
			this.streamType = streamType;
		}

		public byte[] Prefix
		{
			get { return prefix; }
		}

		public int PayloadOffset
		{
			get { return payloadOffset; }
		}

		public int HeaderLength
		{
			get { return headerLength; }
		}

		public int PayloadLength
		{
			get { return payloadLength; }
		}

		public int TotalLength
		{
			get { return totalLength; }
		}

		public byte StreamType
		{
			get { return streamType; }
		}

		#endregion NewRegion
	}

	[Obsolete("Следует пользоваться SingleParserV3", false)]
	public class MarkerParserV1 : FrameParserBase
	{
		#region NewRegion

		protected byte[] marker;
		protected Func<ByteBuffer, PackageInfo> headerParser;
		protected Action<ByteBuffer, byte> packageHandler;

		public override Basic.Parsing.TransportLevel.ParserType ParserType
		{
			get { return Basic.Parsing.TransportLevel.ParserType.SingleParserV1; }
		}

		public MarkerParserV1(Stream stream, Func<ByteBuffer, PackageInfo> parserMethod, Action<ByteBuffer, byte> signalRecivingBufferMethod, int FullPackageLength, byte[] PackageNamePrefix)
		{
			this.stream = stream;
			headerParser = parserMethod;
			packageHandler = signalRecivingBufferMethod;
			maxBorderLength = FullPackageLength;
			marker = PackageNamePrefix;
		}

		public virtual void ParseStream(CancellationToken cancel)
		{
			while (!cancel.IsCancellationRequested)
			{
				// Header parsing starts only once at least the full package length is buffered;
				// until then the loop just reads again.
				ReadMore(102400);
				if (availableBytes < maxBorderLength)
				{
					continue;
				}
				while (availableBytes >= maxBorderLength)
				{
					buffer.Offset = readPosition;
					buffer.Length = availableBytes;
					PackageInfo package = headerParser(buffer);
					if (ByteSearch.ArrayEquals(package.Prefix, marker))
					{
						// Only the total length is range-checked here; payload bounds are checked
						// after the package is consumed.
						if (package.TotalLength <= 0 || package.TotalLength > bufferCapacity)
						{
							throw new ParsingException("The package length is out of range.");
						}
						while (availableBytes < package.TotalLength)
						{
							if (bufferCapacity - writePosition < 102400)
							{
								Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
								readPosition = 0;
								writePosition = availableBytes;
							}
							ReadMore(102400);
						}
						// The package is consumed before the handler runs. The handler gets
						// PayloadLength bytes starting at PayloadOffset within the package.
						int packageStart = readPosition + package.PayloadOffset;
						readPosition += package.TotalLength;
						availableBytes = writePosition - readPosition;
						// The payload window must end inside the raw buffer rather than inside the
						// package: with capacity 1000 and packageStart 100, PayloadLength 900
						// passes and 901 throws.
						if (package.PayloadLength < 0 || package.PayloadLength > bufferCapacity - packageStart)
						{
							throw new ParsingException("The package payload is out of range.");
						}
						buffer.Offset = packageStart;
						buffer.Length = package.PayloadLength;
						packageHandler(buffer, package.StreamType);
					}
					else
					{
						// Resynchronises by moving the read position to the first marker in the
						// unread bytes, dropping the bytes before it.
						int num = ByteSearch.IndexOfPattern(rawBuffer, marker, readPosition, availableBytes);
						if (num != -1)
						{
							readPosition = num;
							availableBytes = writePosition - readPosition;
						}
						else
						{
							bool flag = false;
							// Keeps the last marker-length bytes so that a marker split between
							// this window and the next read can still be found.
							Buffer.BlockCopy(rawBuffer, writePosition - marker.Length, rawBuffer, 0, marker.Length);
							readPosition = 0;
							availableBytes = (writePosition = marker.Length);
							// Reads go on until a marker turns up, the stream ends or less than
							// one chunk of free room remains.
							while (!flag && bufferCapacity - writePosition >= 102400)
							{
								int num2 = stream.Read(rawBuffer, writePosition, 102400);
								if (num2 == 0)
								{
									break;
								}
								writePosition += num2;
								availableBytes = writePosition - readPosition;
								num = ByteSearch.IndexOfPattern(rawBuffer, marker, readPosition, availableBytes);
								if (num != -1)
								{
									readPosition = num;
									availableBytes = writePosition - readPosition;
									flag = true;
								}
							}
							if (!flag)
							{
								// The buffer has filled or the stream has ended without any marker,
								// so the stream cannot be resynchronised.
								throw new ParsingException("The next package is not found.");
							}
						}
					}
				}
				// The leftover bytes, fewer than one full package length, move to the buffer start
				// before the next pass reads more.
				if (availableBytes != 0)
				{
					Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
				}
				readPosition = 0;
				writePosition = availableBytes;
				EnsureCapacity(102400);
			}
		}

		#endregion NewRegion
	}
}
