using System;
using System.Linq;
using Gardalor;
using Gardalor.Archiving;

namespace ArchiveCommon
{
    /// <summary>
    /// The fixed-size header of a frame record in an archive file of the first format: the
    /// source, time, kind and encoding of the frame, the positions of the source's next and
    /// previous records (empty when none), and the lengths of the frame bytes and of its
    /// additional data that follow the header.
    /// </summary>
    public class ArchiveHeaderRecord
    {
        private const int Marker = 0x46524D31;

        /// <summary>
        /// Size of the header: marker, source, time, kind, encoding, next, previous, two lengths.
        /// </summary>
        public const int HeaderSize = 4 + 16 + 8 + 4 + 4 + ArchivePos.Size + ArchivePos.Size + 4 + 4;

        public Guid SourceId;

        public DateTime Timestamp;

        public FrameTypes FrameType;

        public FrameEncodingFormats EncodingFormat;

        public ArchivePos Next;

        public ArchivePos Previous;

        public int DataLength;

        public int AdditionalDataLength;

        public byte[] ToBytes()
        {
            var bytes = new byte[HeaderSize];
            int p = 0;
            Put(bytes, ref p, BitConverter.GetBytes(Marker));
            Put(bytes, ref p, SourceId.ToByteArray());
            Put(bytes, ref p, BitConverter.GetBytes(Timestamp.ToBinary()));
            Put(bytes, ref p, BitConverter.GetBytes((int)FrameType));
            Put(bytes, ref p, BitConverter.GetBytes((int)EncodingFormat));
            Put(bytes, ref p, Next?.ToByteArray() ?? new byte[ArchivePos.Size]);
            Put(bytes, ref p, Previous?.ToByteArray() ?? new byte[ArchivePos.Size]);
            Put(bytes, ref p, BitConverter.GetBytes(DataLength));
            Put(bytes, ref p, BitConverter.GetBytes(AdditionalDataLength));
            return bytes;
        }

        /// <summary>
        /// Reads a header from the bytes at offset; false when they hold no header.
        /// </summary>
        public bool TryReadFrom(byte[] bytes, int offset)
        {
            if (bytes == null || bytes.Length - offset < HeaderSize || BitConverter.ToInt32(bytes, offset) != Marker)
                return false;
            int p = offset + 4;
            var guid = new byte[16];
            Buffer.BlockCopy(bytes, p, guid, 0, 16);
            SourceId = new Guid(guid);
            p += 16;
            Timestamp = DateTime.FromBinary(BitConverter.ToInt64(bytes, p));
            p += 8;
            FrameType = (FrameTypes)BitConverter.ToInt32(bytes, p);
            p += 4;
            EncodingFormat = (FrameEncodingFormats)BitConverter.ToInt32(bytes, p);
            p += 4;
            Next = ReadPos(bytes, ref p);
            Previous = ReadPos(bytes, ref p);
            DataLength = BitConverter.ToInt32(bytes, p);
            AdditionalDataLength = BitConverter.ToInt32(bytes, p + 4);
            return DataLength >= 0;
        }

        private static ArchivePos ReadPos(byte[] bytes, ref int p)
        {
            var pos = new ArchivePos(new ArraySegment<byte>(bytes, p, ArchivePos.Size).ToArray());
            p += ArchivePos.Size;
            return pos.FileId == Guid.Empty ? null : pos;
        }

        private static void Put(byte[] target, ref int p, byte[] source)
        {
            Buffer.BlockCopy(source, 0, target, p, source.Length);
            p += source.Length;
        }
    }
}
