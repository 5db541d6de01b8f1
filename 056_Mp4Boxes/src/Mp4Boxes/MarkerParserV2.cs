/*
 * Cuts a byte stream into packages that open with a fixed marker. Each window of at least the full
 * package length goes to a caller-supplied header parser. A matching prefix leads to range checks,
 * reading until the whole package is buffered, and a call to the caller's handler with the payload
 * and stream type. A mismatch sends the parser looking for the next marker to resume from. Read
 * and write positions, the available count and the raw buffer are base-class state reused on every
 * pass.
 */
using System;
using System.Threading;
using System.IO;
using Gardalor;
using Basic;
using Basic.Exceptions;

namespace Mp4Boxes
{
	/// <summary>
	/// Дефолтный фрейм лоадер. Ищет поток фиксированных пакетов
	/// </summary>
	[Obsolete("Следует пользоваться SingleParserV3", false)]
	public class MarkerParserV2 : FrameParserBase
	{
		#region NewRegion

		protected readonly byte[] marker;
		protected Func<ByteBuffer, PackageInfo> headerParser;
		protected Action<ByteBuffer, byte> packageHandler;

		public override Basic.Parsing.TransportLevel.ParserType ParserType
		{
			get { return Basic.Parsing.TransportLevel.ParserType.SingleParserV2; }
		}

		public MarkerParserV2(Stream stream, Func<ByteBuffer, PackageInfo> parserMethod, Action<ByteBuffer, byte> signalRecivingBufferMethod, int FullPackageLength, byte[] PackageNamePrefix)
		{
			this.stream = stream;
			headerParser = parserMethod;
			packageHandler = signalRecivingBufferMethod;
			maxBorderLength = FullPackageLength;
			marker = PackageNamePrefix;
		}

		public virtual void ParseStream(CancellationToken cancel)
		{
			PackageInfo package = null;
			while (!cancel.IsCancellationRequested)
			{
				ReadMore(102400);
				if (availableBytes < maxBorderLength)
				{
					continue;
				}
				while (availableBytes >= maxBorderLength)
				{
					buffer.Offset = readPosition;
					buffer.Length = availableBytes;
					package = headerParser(buffer);
					if (ByteSearch.ArrayEquals(package.Prefix, marker))
					{
						// Accepts a package only if its payload lies inside the package and the
						// package fits the buffer: with TotalLength 188 and PayloadOffset 4,
						// PayloadLength up to 184 passes and 185 throws.
						if (package.TotalLength <= 0 || package.TotalLength > bufferCapacity
							|| package.PayloadOffset < 0 || package.PayloadOffset > package.TotalLength
							|| package.PayloadLength < 0 || package.PayloadLength > package.TotalLength - package.PayloadOffset)
						{
							throw new ParsingException("The package length is out of range.");
						}
						while (availableBytes < package.TotalLength)
						{
							// When less than one read chunk of room is left at the tail, the
							// unread bytes move to the buffer start; the TotalLength limit above
							// is what lets the whole package fit after that.
							if (bufferCapacity - writePosition < 102400)
							{
								Buffer.BlockCopy(rawBuffer, readPosition, rawBuffer, 0, availableBytes);
								readPosition = 0;
								writePosition = availableBytes;
							}
							ReadMore(102400);
						}
						buffer.Offset = readPosition + package.PayloadOffset;
						buffer.Length = package.PayloadLength;
						packageHandler(buffer, package.StreamType);
						readPosition += package.TotalLength;
						availableBytes = writePosition - readPosition;
					}
					else
					{
						int num = ByteSearch.IndexOfPattern(rawBuffer, marker, readPosition, availableBytes);
						if (num != -1)
						{
							readPosition = num;
							availableBytes = writePosition - readPosition;
						}
						else
						{
							bool flag = false;
							// No marker was found in the window, so only its last marker-length
							// bytes are kept; a marker split across two reads can still be found
							// once the next chunk arrives.
							Buffer.BlockCopy(rawBuffer, writePosition - marker.Length, rawBuffer, 0, marker.Length);
							readPosition = 0;
							availableBytes = (writePosition = marker.Length);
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
								throw new ParsingException("The next package is not found.");
							}
						}
					}
				}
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
