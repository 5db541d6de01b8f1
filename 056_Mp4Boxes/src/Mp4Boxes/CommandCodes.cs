using System;
using System.IO;
using Gardalor.Frames.Video;

namespace Mp4Boxes
{
    /// <summary>
    /// Rebuilds JPEG pictures from RTP/JPEG payloads (RFC 2435): each payload starts with the JPEG
    /// header (fragment offset, type, Q, size in 8-pixel blocks), optionally the restart-marker and
    /// quantization-table headers, then scan data. A payload at fragment offset 0 starts a picture;
    /// the picture gathered before it is then complete and raised through FrameReady with the JFIF
    /// headers the RTP header stands for. The kit also keeps two codes under this name.
    /// </summary>
    public class CommandCodes
    {
        /// <summary>The H.263 picture start code.</summary>
        public static readonly byte[] H263StartMarker = { 0x00, 0x00, 0x80 };

        /// <summary>
        /// The picture a channel without video (an I/O module) shows while its inputs are polled:
        /// a small grey JPEG.
        /// </summary>
        public static readonly ByteBuffer DigitalInputStateChanged = new ByteBuffer(MakePlaceholderPicture());

        private static byte[] MakePlaceholderPicture()
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16))
            using (MemoryStream stream = new MemoryStream())
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.Clear(System.Drawing.Color.Gray);
                }

                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        private static readonly byte[] JpegLumaQuantizer =
        {
            16, 11, 12, 14, 12, 10, 16, 14, 13, 14, 18, 17, 16, 19, 24, 40,
            26, 24, 22, 22, 24, 49, 35, 37, 29, 40, 58, 51, 61, 60, 57, 51,
            56, 55, 64, 72, 92, 78, 64, 68, 87, 69, 55, 56, 80, 109, 81, 87,
            95, 98, 103, 104, 103, 62, 77, 113, 121, 112, 100, 120, 92, 101, 103, 99
        };

        private static readonly byte[] JpegChromaQuantizer =
        {
            17, 18, 18, 24, 21, 24, 47, 26, 26, 47, 99, 66, 56, 66, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
        };

        private static readonly byte[] LumDcCodelens = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        private static readonly byte[] LumDcSymbols = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        private static readonly byte[] LumAcCodelens = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        private static readonly byte[] LumAcSymbols =
        {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
            0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
            0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
            0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
            0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
            0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
            0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
            0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
            0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
            0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa
        };

        private static readonly byte[] ChmDcCodelens = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        private static readonly byte[] ChmDcSymbols = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        private static readonly byte[] ChmAcCodelens = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
        private static readonly byte[] ChmAcSymbols =
        {
            0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
            0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
            0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
            0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
            0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
            0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
            0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
            0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
            0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
            0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa
        };

        private readonly BufferPool pool;
        private readonly MemoryStream scan = new MemoryStream();
        private byte[] header;
        private int width;
        private int height;

        public CommandCodes(BufferPool pool)
        {
            this.pool = pool;
        }

        public event Action<RawVideoFrame> FrameReady;

        public void SetWidth(int value)
        {
            width = value;
        }

        public void SetHeight(int value)
        {
            height = value;
        }

        public void Reset()
        {
            scan.SetLength(0);
            header = null;
        }

        public void Push(byte[] payload, int offset, int count)
        {
            if (count < 8)
            {
                return;
            }

            int fragmentOffset = (payload[offset + 1] << 16) | (payload[offset + 2] << 8) | payload[offset + 3];
            int type = payload[offset + 4];
            int q = payload[offset + 5];
            int w = payload[offset + 6] * 8;
            int h = payload[offset + 7] * 8;
            int position = offset + 8;
            int restartInterval = 0;
            if (type >= 64 && type <= 127)
            {
                restartInterval = (payload[position] << 8) | payload[position + 1];
                position += 4;
                type -= 64;
            }

            if (fragmentOffset == 0)
            {
                Flush();
                byte[] luma;
                byte[] chroma;
                if (q >= 128)
                {
                    int length = (payload[position + 2] << 8) | payload[position + 3];
                    position += 4;
                    luma = new byte[64];
                    chroma = new byte[64];
                    Buffer.BlockCopy(payload, position, luma, 0, Math.Min(64, length));
                    Buffer.BlockCopy(payload, position + Math.Min(64, length), chroma, 0, Math.Max(0, Math.Min(64, length - 64)));
                    position += length;
                }
                else
                {
                    MakeTables(q, out luma, out chroma);
                }

                header = MakeHeaders(type, w != 0 ? w : width, h != 0 ? h : height, luma, chroma, restartInterval);
            }
            else if (header == null || fragmentOffset != scan.Length)
            {
                // A lost fragment: the picture is dropped until the next one starts.
                Reset();
                return;
            }

            scan.Write(payload, position, offset + count - position);
        }

        private void Flush()
        {
            if (header != null && scan.Length > 0)
            {
                byte[] picture = new byte[header.Length + scan.Length + 2];
                Buffer.BlockCopy(header, 0, picture, 0, header.Length);
                scan.Position = 0;
                scan.Read(picture, header.Length, (int)scan.Length);
                picture[picture.Length - 2] = 0xFF;
                picture[picture.Length - 1] = 0xD9;
                FrameReady?.Invoke(new RawMJPEGFrame(pool.Allocate(picture, 0, picture.Length)));
            }

            Reset();
        }

        private static void MakeTables(int q, out byte[] luma, out byte[] chroma)
        {
            int factor = q < 1 ? 1 : q > 99 ? 99 : q;
            int scale = q < 50 ? 5000 / factor : 200 - factor * 2;
            luma = new byte[64];
            chroma = new byte[64];
            for (int i = 0; i < 64; i++)
            {
                luma[i] = (byte)Math.Max(1, Math.Min(255, (JpegLumaQuantizer[i] * scale + 50) / 100));
                chroma[i] = (byte)Math.Max(1, Math.Min(255, (JpegChromaQuantizer[i] * scale + 50) / 100));
            }
        }

        private static byte[] MakeHeaders(int type, int w, int h, byte[] luma, byte[] chroma, int restartInterval)
        {
            MemoryStream s = new MemoryStream();
            s.WriteByte(0xFF);
            s.WriteByte(0xD8);
            WriteQuantTable(s, luma, 0);
            WriteQuantTable(s, chroma, 1);
            if (restartInterval != 0)
            {
                s.Write(new byte[] { 0xFF, 0xDD, 0x00, 0x04, (byte)(restartInterval >> 8), (byte)restartInterval }, 0, 6);
            }

            s.Write(new byte[] { 0xFF, 0xC0, 0x00, 17, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3 }, 0, 10);
            s.Write(new byte[] { 0, (byte)(type == 0 ? 0x21 : 0x22), 0, 1, 0x11, 1, 2, 0x11, 1 }, 0, 9);
            WriteHuffmanTable(s, LumDcCodelens, LumDcSymbols, 0, 0);
            WriteHuffmanTable(s, LumAcCodelens, LumAcSymbols, 0, 1);
            WriteHuffmanTable(s, ChmDcCodelens, ChmDcSymbols, 1, 0);
            WriteHuffmanTable(s, ChmAcCodelens, ChmAcSymbols, 1, 1);
            s.Write(new byte[] { 0xFF, 0xDA, 0x00, 12, 3, 0, 0x00, 1, 0x11, 2, 0x11, 0, 63, 0 }, 0, 14);
            return s.ToArray();
        }

        private static void WriteQuantTable(Stream s, byte[] table, int id)
        {
            s.Write(new byte[] { 0xFF, 0xDB, 0x00, 67, (byte)id }, 0, 5);
            s.Write(table, 0, 64);
        }

        private static void WriteHuffmanTable(Stream s, byte[] codelens, byte[] symbols, int id, int cls)
        {
            int length = 3 + codelens.Length + symbols.Length;
            s.Write(new byte[] { 0xFF, 0xC4, (byte)(length >> 8), (byte)length, (byte)((cls << 4) | id) }, 0, 5);
            s.Write(codelens, 0, codelens.Length);
            s.Write(symbols, 0, symbols.Length);
        }
    }
}
