/*
 * Cuts a payload into consecutive slices of at most maxSize bytes, each sent as an RtpPacket with
 * payload type 0, the marker set and one shared timestamp. For example, 3000 bytes at 1440 give
 * slices of 1440, 1440 and 120, and an empty payload gives no packets.
 */
using System;

namespace RequestProcessors
{
    class ChunkPacketizer
    {
        public static Gardalor.ReferencedEnumerable<RtpPacket> SplitIntoPackets(RequestProcessors.ByteSegment payload
          , ref UInt16 sequenceNumber, uint timestamp, int maxSize = 1440)
        {
            using (var packets = new Gardalor.ReferencedList<RtpPacket>())
            {
                for (int i = 0; i < payload.GetLength();)
                {
                    int size = Math.Min(maxSize, payload.GetLength() - i);
                    using (var chunk = payload.Slice(i, size))
                    using (var packet = new RtpPacket(0, true, sequenceNumber, timestamp, 0, chunk))
                        packets.Add(packet);
                    // The sequence number wraps from 65535 to 0, and the caller sees the next free
                    // number through ref.
                    sequenceNumber = (ushort)(sequenceNumber + 1);
                    i += size;
                }
                return packets.CreateReferencedListCopy();
            }
        }
    }
}
