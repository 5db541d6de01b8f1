/*
 * Turns one HEVC NAL unit into RTP packets with payload type 98: a unit that fits in one packet
 * goes out whole, and a larger one is split into fragmentation units. The fragments share a
 * payload header built once from the NAL header, and each fragment adds its own FU header and a
 * slice of the unit's body. The caller's sequence number goes up by one for each packet made.
 */
using System;
using Gardalor;
using Logging;

namespace RequestProcessors
{
    internal class HevcPacketizer
    {
        private const int UdpPackageMaxLength = 1440;
        private const byte HevcPayloadType = 98;
        //Payload header (2 bytes) + FU header (1 byte)
        private const int FragmentHeaderLength = 3;
        private const int NaluHeaderLength = 2;

        public static ReferencedEnumerable<RtpPacket> Packetize(
            BufferAllocator buffer, ByteSegment data, ref ushort seqI, uint timeStamp, bool lastNaluInAccess)
        {
            // Only the body after the two-byte header is measured. Example: a 1442-byte unit has a
            // 1440-byte body and goes out whole, while a 1443-byte unit is fragmented.
            if (data.Count - NaluHeaderLength > UdpPackageMaxLength)
                return CreateHEVC(buffer, data, ref seqI, timeStamp, lastNaluInAccess);

            // The single packet carries the whole unit with its own header, and its marker is the
            // caller's last-in-access-unit flag. This packet and the list are disposed when the
            // block ends, so the caller holds only the copy.
            using (var fragment = new RtpPacket(HevcPayloadType, lastNaluInAccess, seqI, timeStamp, 0, data))
            using (var list = new ReferencedList<RtpPacket>())
            {
                list.Add(fragment);
                seqI++;
                return list.CreateReferencedListCopy();
            }
        }

        private static ReferencedList<RtpPacket> CreateHEVC(
            BufferAllocator buffer, ByteSegment data, ref ushort seqI, uint timeStamp, bool lastNaluInAccess)
        {
            using (var fragmentList = new ReferencedList<RtpPacket>())
            using (ByteSegment payloadHeader = CreateFragmentationHeader(buffer, data))
            {
                // This starts past the NAL header, because fragments carry that header's content
                // in the payload and FU headers. The loop moves forward by exactly the bytes
                // copied, so the body is covered with no gaps or overlap.
                int currentPayloadIndex = NaluHeaderLength;
                while (currentPayloadIndex < data.Count)
                {
                    using (var fragment = CreateFragment(
                        buffer, payloadHeader, data, currentPayloadIndex, lastNaluInAccess, seqI, timeStamp))
                    {
                        fragmentList.Add(fragment);
                        currentPayloadIndex += fragment.Payload.Count - FragmentHeaderLength;
                    }
                    seqI++;
                }

                return fragmentList.CreateReferencedListCopy();
            }
        }

        private static RtpPacket CreateFragment(
            BufferAllocator buffer, ByteSegment payloadHeader, ByteSegment data, int currentPayloadIndex, bool lastNaluInAccess, ushort seqI, uint timeStamp)
        {
            // This is the original unit type, the six bits after the forbidden bit. Every FU
            // header repeats it so the receiver can rebuild the header.
            byte naluType = (byte)((data[0] >> 1) & 0x3F);
            int remaining = data.Count - currentPayloadIndex;
            int payloadLen = Math.Min(UdpPackageMaxLength, remaining);
            int fullPackageLength = FragmentHeaderLength + payloadLen;

            using (var result = buffer.AllocArraySlice(fullPackageLength))
            {
                bool isFirst = currentPayloadIndex == NaluHeaderLength;
                // Example with a 3002-byte unit: fragments start at 2, 1442 and 2882 and carry
                // 1440, 1440 and 120 bytes. Only 2882 + 1440 >= 3002 holds, so only the third
                // fragment is last. A fragment can't be both first and last, since fragmentation
                // needs more than 1442 bytes.
                bool isLast = currentPayloadIndex + UdpPackageMaxLength >= data.Count;
                byte fuHeader = CreateFuHeader(naluType, isFirst, isLast);

                result[0] = payloadHeader[0];
                result[1] = payloadHeader[1];
                result[2] = fuHeader;

                System.Buffer.BlockCopy(
                    data.GetBuffer(), data.Offset + currentPayloadIndex, result.GetBuffer(), result.Offset + FragmentHeaderLength, payloadLen);

                // Only the closing fragment of the last unit in an access unit gets the marker.
                bool marker = isLast & lastNaluInAccess;
                return new RtpPacket(HevcPayloadType, marker, seqI, timeStamp, 0, result);
            }
        }

        private static ByteSegment CreateFragmentationHeader(BufferAllocator buffer, ByteSegment data)
        {
            ByteSegment header = buffer.AllocArraySlice(NaluHeaderLength);
            byte firstByte = data[0];
            //Keep forbidden bit and layer id high bit, set type 49 (fragmentation unit)
            header[0] = (byte)((firstByte & 0x81) | (49 << 1));
            // The second byte, which holds the low layer-id bits and the temporal id, is copied
            // unchanged.
            header[1] = data[1];
            return header;
        }

        private static byte CreateFuHeader(byte naluType, bool isFirst, bool isLast)
        {
            byte fuHeader = naluType;
            // The start bit 0x80 marks the first fragment and the end bit 0x40 marks the last.
            // Middle fragments carry only the type.
            if (isFirst)
                fuHeader = (byte)(0x80 | naluType);
            else if (isLast)
                fuHeader = (byte)(0x40 | naluType);
            return fuHeader;
        }
    }
}
