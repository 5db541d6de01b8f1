using System;

namespace ArchiveCommon
{
    /// <summary>
    /// The prefix of every serialized archive record: a 4-byte marker and the 4-byte size the
    /// record declares for itself (the prefix included).
    /// </summary>
    public static class HeaderCodec
    {
        public const int Marker = 0x41524348;

        private const int Size = 8;

        public static int GetHeaderSize() => Size;

        public static int GetPrefixSize() => Size;

        public static int HeaderSize() => Size;

        public static void WriteHeader(byte[] buffer, ref int position, int declaredSize)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(Marker), 0, buffer, position, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(declaredSize), 0, buffer, position + 4, 4);
            position += Size;
        }

        /// <summary>
        /// Reads the prefix at position and moves past it; throws when the marker is not there.
        /// </summary>
        public static void ReadHeader(byte[] buffer, ref int position, ref int declaredSize)
        {
            if (BitConverter.ToInt32(buffer, position) != Marker)
                throw new FormatException("No archive record at offset " + position + ".");
            declaredSize = BitConverter.ToInt32(buffer, position + 4);
            position += Size;
        }

        public static void WritePrefix(byte[] buffer, ref int position, int declaredSize) => WriteHeader(buffer, ref position, declaredSize);

        public static void ReadPrefix(byte[] buffer, ref int position, out int declaredSize)
        {
            declaredSize = 0;
            ReadHeader(buffer, ref position, ref declaredSize);
        }
    }
}
