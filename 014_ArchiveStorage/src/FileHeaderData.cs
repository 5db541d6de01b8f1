/*
 * Defines the on-disk archive header and a directory of names and date blocks. ArchiveHeader
 * writes its fields into a byte array at a given offset with WriteTo and reads them back with
 * ReadFrom, in the same fixed order. GetByteCount gives the space one header needs, and every
 * header has that size because all its fields are fixed-width. ArchiveDirectory only computes its
 * serialized size and compares two directories element by element.
 */
using System;
using System.Text;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    internal class ArchiveDirectory
    {
        public readonly TimedPosition[] Names;

        public readonly DateRange[] Blocks;

        public ArchiveDirectory(TimedPosition[] names, DateRange[] blocks)
        {
            Names = names;
            Blocks = blocks;
        }

        /// <summary>
        /// Выдача размера для записи
        /// </summary>
        /// <returns></returns>
        public int ComputeSize()
        {
            // The size is the codec prefix, plus a four-byte count for each array, plus the array
            // contents, with every element counted at the size of the first. For 3 names of Size
            // 10 and 2 blocks of size 16 the result is prefix + 4 + 30 + 4 + 32, that is prefix +
            // 70. An empty array adds only its count field, and the guard keeps Names[0] and
            // Blocks[0] from being read out of range.
            int num = 0 + ArchiveCommon.HeaderCodec.GetPrefixSize() + 4;
            if (Names.Length != 0)
            {
                num += Names.Length * Names[0].Size;
            }

            num += 4;
            if (Blocks.Length != 0)
            {
                num += Blocks.Length * Blocks[0].GetSerializedSize();
            }

            return num;
        }

        public bool MatchesDirectory(object obj)
        {
            if (!(obj is ArchiveDirectory))
            {
                return false;
            }

            ArchiveDirectory other = (ArchiveDirectory)obj;
            // Two directories match only when both arrays have the same lengths and the elements
            // agree at every index, so the same items in a different order do not match.
            if (other.Names.Length == Names.Length && other.Blocks.Length == Blocks.Length)
            {
                for (int i = 0; i < other.Names.Length; i++)
                {
                    if (!other.Names[i].IsEqualTo(Names[i]))
                    {
                        return false;
                    }
                }

                for (int i = 0; i < other.Blocks.Length; i++)
                {
                    if (!other.Blocks[i].IsSameAs(Blocks[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }
    }

    internal class ArchiveHeader : ArchiveCommon.HeaderRecord
    {
        /// <summary>
        /// Set only through SetHeaderTotalLength or ReadFrom; no constructor assigns it, so it
        /// stays 0 until one of them runs.
        /// </summary>
        private int headerTotalLength;

        /// <summary>
        /// Размер header.
        /// </summary>
        public int GetHeaderTotalLength()
        {
            return headerTotalLength;
        }

        private int flags;

        public int GetFlags()
        {
            return flags;
        }

        private long nextFilePosition;

        public long GetNextFilePosition()
        {
            return nextFilePosition;
        }

        private long dataOffset;

        public long GetDataOffset()
        {
            return dataOffset;
        }

        private DateTime timestamp;

        public DateTime GetTimestamp()
        {
            return timestamp;
        }

        private int entryCount;

        public int GetEntryCount()
        {
            return entryCount;
        }

        private int checksum;

        public int GetChecksum()
        {
            return checksum;
        }

        public void SetHeaderTotalLength(int headTotalLength)
        {
            headerTotalLength = headTotalLength;
        }

        public void SetNextFilePosition(long nextFilePosition)
        {
            this.nextFilePosition = nextFilePosition;
        }

        /// <summary>
        /// Every field other than the position keeps its default until ReadFrom or the setters fill
        /// it.
        /// </summary>
        public ArchiveHeader(long position)
            : base(position)
        {
        }

        /// <summary>
        /// Same as the next constructor except that nextFilePosition stays 0.
        /// </summary>
        public ArchiveHeader(long position, int flags, long dataOffset, DateTime timestamp, int entryCount, int checksum)
            : base(position)
        {
            this.flags = flags;
            this.dataOffset = dataOffset;
            this.timestamp = timestamp;
            this.entryCount = entryCount;
            this.checksum = checksum;
        }

        public ArchiveHeader(long position, int flags, long nextFilePosition, long dataOffset, DateTime timestamp, int entryCount, int checksum)
            : base(position)
        {
            this.flags = flags;
            this.nextFilePosition = nextFilePosition;
            this.dataOffset = dataOffset;
            this.timestamp = timestamp;
            this.entryCount = entryCount;
            this.checksum = checksum;
        }

        public void WriteTo(byte[] a, int b)
        {
            // After the codec prefix the layout is headerTotalLength, flags, Position,
            // nextFilePosition, dataOffset, timestamp, entryCount, checksum: 4+4+8+8+8+8+4+4 = 48
            // bytes, matching GetByteCount. The buffer must hold that many bytes from offset b, or
            // Buffer.BlockCopy throws.
            int offset = b;
            // The prefix is given the full byte count of the header, prefix included.
            ArchiveCommon.HeaderCodec.WritePrefix(a, ref offset, GetByteCount());
            Buffer.BlockCopy(BitConverter.GetBytes(headerTotalLength), 0, a, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(flags), 0, a, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(Position), 0, a, offset, 8);
            offset += 8;
            Buffer.BlockCopy(BitConverter.GetBytes(nextFilePosition), 0, a, offset, 8);
            offset += 8;
            Buffer.BlockCopy(BitConverter.GetBytes(dataOffset), 0, a, offset, 8);
            offset += 8;
            // ToBinary keeps the DateTime kind along with the ticks, so FromBinary in ReadFrom
            // restores both.
            Buffer.BlockCopy(BitConverter.GetBytes(timestamp.ToBinary()), 0, a, offset, 8);
            offset += 8;
            Buffer.BlockCopy(BitConverter.GetBytes(entryCount), 0, a, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(checksum), 0, a, offset, 4);
        }

        public void ReadFrom(byte[] a, int b)
        {
            // Fields are read in the same order and widths as WriteTo writes them; changing one
            // side without the other misaligns every later field.
            int offset = b;
            ArchiveCommon.HeaderCodec.ReadPrefix(a, ref offset, out int prefixLength);
            headerTotalLength = BitConverter.ToInt32(a, offset);
            offset += 4;
            flags = BitConverter.ToInt32(a, offset);
            offset += 4;
            Position = BitConverter.ToInt64(a, offset);
            offset += 8;
            nextFilePosition = BitConverter.ToInt64(a, offset);
            offset += 8;
            dataOffset = BitConverter.ToInt64(a, offset);
            offset += 8;
            timestamp = DateTime.FromBinary(BitConverter.ToInt64(a, offset));
            offset += 8;
            entryCount = BitConverter.ToInt32(a, offset);
            offset += 4;
            checksum = BitConverter.ToInt32(a, offset);
        }

        public static int GetByteCount()
        {
            return ArchiveCommon.HeaderCodec.GetPrefixSize() + 4 + 4 + 8 + 8 + 8 + 8 + 4 + 4;
        }

        public bool IsEqualTo(object a)
        {
            if (!(a is ArchiveHeader))
            {
                return false;
            }

            ArchiveHeader other = (ArchiveHeader)a;
            // The inherited Equals must hold first; then headerTotalLength through checksum are
            // compared one by one, and Position is not compared here directly.
            if (Equals(a) && headerTotalLength == other.headerTotalLength && flags == other.flags && nextFilePosition == other.nextFilePosition && dataOffset == other.dataOffset && timestamp.Equals(other.timestamp) && entryCount == other.entryCount && checksum == other.checksum)
            {
                return true;
            }

            return false;
        }
    }
}
