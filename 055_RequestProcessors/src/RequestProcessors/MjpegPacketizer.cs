using System;
using System.Collections.Generic;
using Gardalor.ClientServer.Rtsp.Exceptions;

namespace RequestProcessors
{
    /// <summary>
    /// Cuts a baseline JPEG picture into RTP/JPEG packets (payload type 26, RFC 2435): each packet has the JPEG
    /// header (fragment offset, type from the luma sampling, Q, width/8, height/8), a restart header when the
    /// picture has restart markers, the first the quantization tables when Q is 128 or more (the luma and the chroma
    /// table the components select, a table they share sent twice), then the scan data.
    /// </summary>
    internal static class MjpegPacketizer
    {
        /// <summary>The code counts of the standard Huffman tables (RFC 2435 appendix A): DC luma, DC chroma, AC luma, AC chroma.</summary>
        private static readonly byte[] StandardHuffmanCounts =
        {
            0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0,
            0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d, 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77
        };

        public static Gardalor.ReferencedEnumerable<RtpPacket> CreateJPEG(Logging.BufferAllocator allocator, ByteSegment jpeg, ref ushort sequenceNumber,
            uint timestamp, byte q, byte maxTablesQ, int maxPayloadSize)
        {
            var data = jpeg.GetBuffer();
            int start = jpeg.GetOffset(), end = jpeg.GetOffset() + jpeg.GetLength();
            int width = 0, height = 0, type = -1, restartInterval = 0, scan = -1;
            int[] tables = new int[4], selectors = new int[2];
            var standardHuffman = true;
            for (int i = start + 2; i + 4 <= end && scan < 0;)
            {
                if (data[i] != 0xFF) { i++; continue; }
                byte marker = data[i + 1];
                int length = (data[i + 2] << 8) | data[i + 3];
                switch (marker)
                {
                    case 0xDB: // quantization tables (8-bit precision), each its id byte and 64 values: where each starts
                        for (int t = i + 4; t + 65 <= i + 2 + length; t += 65)
                            tables[data[t] & 3] = t + 1;
                        break;
                    case 0xC4: // Huffman tables, each its class/id byte, 16 code counts, the symbols: a reader knows the standard ones only (told by the counts)
                        for (int t = i + 4, symbols; t + 17 <= i + 2 + length; t += 17 + symbols)
                            for (int k = symbols = 0; k < 16; k++)
                            {
                                symbols += data[t + 1 + k];
                                standardHuffman &= data[t + 1 + k] == StandardHuffmanCounts[(data[t] >> 3 & 2 | data[t] & 1) * 16 + k];
                            }
                        break;
                    case 0xC0:
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        var lumaSampling = data[i + 11];
                        type = lumaSampling == 0x21 ? 0 : lumaSampling == 0x22 ? 1 : -1;
                        selectors[0] = data[i + 12]; selectors[1] = data[i + 15];
                        break;
                    case 0xDD:
                        restartInterval = (data[i + 4] << 8) | data[i + 5];
                        break;
                    case 0xDA:
                        scan = i + 2 + length;
                        break;
                }
                i += 2 + length;
            }
            if (scan < 0 || type < 0 || !standardHuffman || width == 0 || width > 2040 || height > 2040)
                throw new RtspHuffmanCoeffsException("The picture is no baseline 4:2:0/4:2:2 JPEG with the standard Huffman tables RTP/JPEG can carry");
            if (end - 2 >= scan && data[end - 2] == 0xFF && data[end - 1] == 0xD9)
                end -= 2;
            if (restartInterval > 0)
                type += 64;
            bool sendTables = q >= 128 && q <= maxTablesQ;

            using (var packets = new Gardalor.ReferencedList<RtpPacket>())
            {
                for (int offset = 0; scan + offset < end || offset == 0;)
                {
                    var header = new List<byte> { 0, (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, (byte)type, q, (byte)(width / 8), (byte)(height / 8) };
                    if (restartInterval > 0)
                        header.AddRange(new byte[] { (byte)(restartInterval >> 8), (byte)restartInterval, 0xFF, 0xFF });
                    if (sendTables && offset == 0)
                    {
                        header.AddRange(new byte[] { 0, 0, 0, 128 });
                        foreach (var selector in selectors) header.AddRange(new ArraySegment<byte>(data, tables[selector & 3], 64));
                    }
                    int size = Math.Min(maxPayloadSize - header.Count, end - scan - offset);
                    var payload = new byte[header.Count + size];
                    header.CopyTo(payload);
                    Buffer.BlockCopy(data, scan + offset, payload, header.Count, size);
                    offset += size;
                    using (var packet = new RtpPacket(26, scan + offset >= end, sequenceNumber, timestamp, 0, new ByteSegment(payload)))
                        packets.Add(packet);
                    sequenceNumber = (ushort)(sequenceNumber + 1);
                    if (size == 0)
                        break;
                }
                return packets.CreateReferencedListCopy();
            }
        }
    }
}
