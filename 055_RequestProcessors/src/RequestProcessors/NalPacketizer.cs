/*
 * Turns one NAL unit into RTP packets, either whole or as FU-A fragments. For each fragment, the
 * allocator supplies a fresh buffer that holds a two-byte FU indicator and FU header, followed by
 * up to maxSize bytes of the NAL body. The caller's sequence number advances once per packet.
 */
using System;

namespace RequestProcessors
{
    class NalPacketizer
    {
        /// <summary>
        /// Sends a NAL unit as a single packet when its body after the header byte fits in maxSize,
        /// otherwise as FU-A fragments: at least two, as one FU must not carry both start and end.
        /// All packets use payload type 96, and only the last one can carry the marker.
        /// </summary>
        public static Gardalor.ReferencedEnumerable<RtpPacket> PacketizeNal(Logging.BufferAllocator allocator, RequestProcessors.ByteSegment nal, ref UInt16 sequenceNumber
          , uint timestamp, int maxSize = 1440, bool markLast = true)
        {
            var position = 0;
            using (var packets = new Gardalor.ReferencedList<RtpPacket>())
            {
                // The test compares the body without its header byte. At maxSize 1440, a 1441-byte
                // NAL still goes out whole, while a 1442-byte one is fragmented.
                if (nal.GetLength() - 1 > maxSize)
                {
                    // The header byte is not copied into any fragment. Its bits are rebuilt in the
                    // FU indicator and FU header instead.
                    var nalHeader = nal[position++];
                    // The NRI mask keeps the top three header bits, and type 28 in the indicator
                    // marks the packet as FU-A.
                    var nri = (byte)(nalHeader & 0b1110_0000);
                    var nalType = (byte)(nalHeader & 0b0001_1111);
                    var fuIndicator = (byte)(nri | 28);
                    var marker = false;
                    while (position < nal.GetLength())
                    {
                        // The two extra bytes hold the FU indicator and the FU header.
                        using (var buffer = allocator.Allocate(maxSize + 2))
                        {
                            var offset = 0;
                            // position equals 1 only on the first pass, and that fragment cannot
                            // also be the last one. For example, a 2001-byte NAL at 1440 gives a
                            // start fragment of body bytes 1 to 1440, then an end fragment of 560
                            // bytes.
                            if (position == 1)
                            {
                                buffer.SetAt(offset++, fuIndicator);
                                buffer.SetAt(offset++, (byte)(0b1000_0000 | nalType));
                            }
                            else if (position + maxSize >= nal.GetLength())
                            {
                                buffer.SetAt(offset++, fuIndicator);
                                buffer.SetAt(offset++, (byte)(0b0100_0000 | nalType));
                                // Only the end fragment can carry the marker, and only when
                                // markLast is set.
                                marker = markLast;
                            }
                            else
                            {
                                buffer.SetAt(offset++, fuIndicator);
                                buffer.SetAt(offset++, nalType);
                            }
                            var length = maxSize;
                            if (nal.GetLength() < position + maxSize) length = nal.GetLength() - position;
                            Buffer.BlockCopy(nal.GetBuffer(), nal.GetOffset() + position, buffer.GetBuffer(), buffer.GetOffset() + offset, length);
                            offset += length;
                            using (var packetData = buffer.Slice(0, offset))
                            using (var packet = new RtpPacket(96, marker, sequenceNumber, timestamp, 0, packetData))
                                packets.Add(packet);
                            sequenceNumber = (ushort)(sequenceNumber + 1);
                            // position advances by maxSize even after a shorter final slice, which
                            // ends the loop.
                            position += maxSize;
                        }
                    }
                }
                else
                {
                    // A NAL that fits is sent unchanged, including its header byte.
                    using (var packet = new RtpPacket(96, markLast, sequenceNumber, timestamp, 0, nal))
                        packets.Add(packet);
                    sequenceNumber = (ushort)(sequenceNumber + 1);
                }
                return packets.CreateReferencedListCopy();
            }
        }
    }
}
