/*
 * Unpacks HEVC RTP payloads that hold several NAL units or part of one. Aggregation packets are
 * split at once. Fragmentation units are collected in fragmentBuffer from the start fragment to
 * the end fragment and come out as one NAL unit. Both readers return the shared nalUnits list,
 * which is cleared on every call, so callers must use its entries before reading again.
 */
#pragma warning disable 1591

namespace Mp4Boxes
{
	using System;
	using System.Collections.Generic;

	internal partial class HevcRtpPayloadReader
	{
		private readonly List<ByteBuffer> nalUnits = new List<ByteBuffer>();
		private readonly ChunkedBuffer fragmentBuffer = new ChunkedBuffer(10);
		private bool waitingForStart = true;

		public List<ByteBuffer> ReadAggregationPacket(byte[] data, int offset, int length, int extraHeaderLength)
		{
			this.nalUnits.Clear();
			int end = offset + length;
			offset += 2;
			while (offset < end)
			{
				if (end - offset < 2)
				{
					throw new RtpHevcPacketException("Truncated NAL unit size in RTP/HEVC aggregation packet");
				}

				// After the two-byte payload header, each unit is a big-endian 16-bit size
				// followed by its bytes; sizes 5 and 3 in a 14-byte packet give two units.
				int size = ByteOrderSource.GetBigEndian().ReadUInt16(data, offset);
				offset += 2;

				if (size > end - offset)
				{
					throw new RtpHevcPacketException("NAL unit size exceeds RTP/HEVC aggregation packet length");
				}

				this.nalUnits.Add(new ByteBuffer(data, offset, size));
				offset += size;
			}

			return this.nalUnits;
		}

		public List<ByteBuffer> ReadFragmentationUnit(byte[] data, int offset, int length, int extraHeaderLength)
		{
			this.nalUnits.Clear();
			byte fuHeader = data[offset + 2];

			bool isStart = (fuHeader & 0x80) != 0;
			bool isEnd = (fuHeader & 0x40) != 0;
			byte naluType = (byte)(fuHeader & 0x3F);


			if (length <= 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			if (isStart & isEnd)
			{
				throw new RtpHevcPacketException("Illegal combination of S and E bit in RTP/HEVC packet");
			}

			int payloadStart = offset + extraHeaderLength + 1;
			int payloadLength = length - extraHeaderLength - 1;

			if (isStart)
			{
				//Start of the fragmentation
				this.waitingForStart = false;
				this.fragmentBuffer.Reset();

				byte[] header = new byte[2];
				Buffer.BlockCopy(data, offset, header, 0, 2);
				// The caller's array is rewritten in place so that the buffered bytes start with a
				// two-byte NAL header carrying the original type.
				data[payloadStart] = (byte)(naluType << 1);
				data[payloadStart + 1] = header[1];

				this.fragmentBuffer.AppendRange(data, payloadStart, payloadLength);

				return this.nalUnits;
			}

			// Fragments that arrive without a start fragment are dropped.
			if (this.waitingForStart)
			{
				//Waiting for the next fragment
				return this.nalUnits;
			}

			this.fragmentBuffer.AppendRange(data, payloadStart + 2, payloadLength - 2);

			if (isEnd)
			{
				//Received the last fragment
				this.nalUnits.Add(this.fragmentBuffer.ToSegment());
				this.waitingForStart = true;
			}

			return this.nalUnits;
		}

		public void Reset()
		{
			this.waitingForStart = true;
			this.fragmentBuffer.Reset();
		}
	}
}

#pragma warning restore 1591
