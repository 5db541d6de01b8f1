using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// A place in the archive: the file and the offset of a record in it. As bytes (a frame link's
    /// physical link) it is the 16 bytes of the file id followed by the 8 bytes of the offset.
    /// </summary>
    [Serializable]
    public class ArchivePos
    {
        public const int Size = 24;

        public Guid FileId { get; }

        public long FilePos { get; }

        public ArchivePos(Guid fileId, long filePos)
        {
            FileId = fileId;
            FilePos = filePos;
        }

        public ArchivePos(byte[] bytes)
        {
            if (bytes == null || bytes.Length < Size)
                throw new ArgumentException("An archive position takes " + Size + " bytes.", nameof(bytes));
            var guid = new byte[16];
            Buffer.BlockCopy(bytes, 0, guid, 0, 16);
            FileId = new Guid(guid);
            FilePos = BitConverter.ToInt64(bytes, 16);
        }

        public byte[] ToByteArray()
        {
            var bytes = new byte[Size];
            Buffer.BlockCopy(FileId.ToByteArray(), 0, bytes, 0, 16);
            Buffer.BlockCopy(BitConverter.GetBytes(FilePos), 0, bytes, 16, 8);
            return bytes;
        }

        public static byte[] GetBytesFromPos(ArchivePos pos)
        {
            return pos?.ToByteArray();
        }

        public static byte[] GetBytesFromPos(Guid fileId, long filePos)
        {
            return new ArchivePos(fileId, filePos).ToByteArray();
        }

        public override bool Equals(object obj)
        {
            return obj is ArchivePos other && other.FileId == FileId && other.FilePos == FilePos;
        }

        public override int GetHashCode()
        {
            return FileId.GetHashCode() ^ FilePos.GetHashCode();
        }

        public override string ToString()
        {
            return FileId + ":" + FilePos;
        }
    }
}
