/*
 * Writes a frame's identity, encoding format, optional additional data and undecoded payload into
 * a byte buffer, and reads them back. The layout is: a header carrying the total size, 24 bytes of
 * frame id, the format as Int32, a length-prefixed additional block, then a length-prefixed
 * payload. GetSerializedSize gives the space WriteTo needs from the offset.
 */
using System;
using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
	class SerializedFrame
	{
		const int FrameIdSize = 24;

		public FrameId FrameIdentity;
		public FrameEncodingFormats EncodingFormat;
		public Byte[] AdditionalData;
		public Byte[] UndecodedRefData;

		public void WriteTo(Byte[] buffer, Int32 offset)
		{
			int position = offset;
			// The header records GetSerializedSize, so both data arrays must be set before
			// writing. UndecodedRefData must not be null.
			ArchiveCommon.HeaderCodec.WriteHeader(buffer, ref position, GetSerializedSize());
			Buffer.BlockCopy(FrameIdentity.ToByteArray(), 0, buffer, position, FrameIdSize);
			position += FrameIdSize;
			WriteInt32(buffer, ref position, (int)EncodingFormat);
			// A null additional block is written as length 0 with no bytes following.
			WriteInt32(buffer, ref position, AdditionalData == null ? 0 : AdditionalData.Length);
			if (AdditionalData != null)
			{
				Buffer.BlockCopy(AdditionalData, 0, buffer, position, AdditionalData.Length);
				position += AdditionalData.Length;
			}
			WriteInt32(buffer, ref position, UndecodedRefData.Length);
			Buffer.BlockCopy(UndecodedRefData, 0, buffer, position, UndecodedRefData.Length);
		}

		public void ReadFrom(Byte[] buffer, Int32 offset)
		{
			int position = offset;
			int serializedSize = 0;
			ArchiveCommon.HeaderCodec.ReadHeader(buffer, ref position, ref serializedSize);
			FrameIdentity.FromByteArray(buffer, position);
			position += FrameIdSize;
			EncodingFormat = (FrameEncodingFormats)ReadInt32(buffer, ref position);
			int additionalLength = ReadInt32(buffer, ref position);
			// Length 0 reads back as null, so an empty array written out returns as null.
			if (additionalLength > 0)
			{
				AdditionalData = new byte[additionalLength];
				Buffer.BlockCopy(buffer, position, AdditionalData, 0, additionalLength);
				position += additionalLength;
			}
			else
			{
				AdditionalData = null;
			}
			int refDataLength = ReadInt32(buffer, ref position);
			UndecodedRefData = new byte[refDataLength];
			Buffer.BlockCopy(buffer, position, UndecodedRefData, 0, refDataLength);
		}

		public int GetSerializedSize()
		{
			// With a header of H bytes, 10 additional bytes and 100 payload bytes, this gives H +
			// 24 + 4 + 4 + 10 + 4 + 100 = H + 146.
			return ArchiveCommon.HeaderCodec.GetHeaderSize() + FrameIdSize + sizeof(int) + sizeof(int) + (AdditionalData == null ? 0 : AdditionalData.Length) + sizeof(int) + UndecodedRefData.Length;
		}

		public bool Equals2(object obj)
		{
			SerializedFrame other = obj as SerializedFrame;
			if (other == null)
				return false;

			if (!other.EncodingFormat.Equals(EncodingFormat) || !other.FrameIdentity.Equals(FrameIdentity) || other.UndecodedRefData.Length != UndecodedRefData.Length)
				return false;

			bool additionalMatches;
			// A null and an empty additional block count as equal, matching how ReadFrom turns
			// length 0 into null.
			if (other.AdditionalData == null || AdditionalData == null)
			{
				int otherLength = other.AdditionalData == null ? 0 : other.AdditionalData.Length;
				int ownLength = AdditionalData == null ? 0 : AdditionalData.Length;
				additionalMatches = otherLength == 0 && ownLength == 0;
			}
			else
			{
				additionalMatches = other.AdditionalData.Length == AdditionalData.Length;
			}

			if (!additionalMatches)
				return false;

			if (other.AdditionalData != null && AdditionalData != null)
			{
				for (int i = 0; i < other.AdditionalData.Length; i++)
				{
					if (other.AdditionalData[i] != AdditionalData[i])
						return false;
				}
			}

			// The payload lengths were already compared, so indexing both arrays stays in range.
			for (int i = 0; i < other.UndecodedRefData.Length; i++)
			{
				if (other.UndecodedRefData[i] != UndecodedRefData[i])
					return false;
			}
			return true;
		}

		static void WriteInt32(byte[] buffer, ref int position, int value)
		{
			// BitConverter uses the machine's byte order, so the data reads back correctly only on
			// machines of the same endianness.
			Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, position, sizeof(int));
			position += sizeof(int);
		}

		static int ReadInt32(byte[] buffer, ref int position)
		{
			int value = BitConverter.ToInt32(buffer, position);
			position += sizeof(int);
			return value;
		}
	}
}
