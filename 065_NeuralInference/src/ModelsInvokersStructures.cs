/*
 * Mirrors native memory layouts for interop: each struct is sequential with 8-byte packing, so
 * field order and types must match the native side exactly. Their pointer fields make them usable
 * only in unsafe code.
 */
using System.Runtime.InteropServices;

namespace NeuralInference
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 8)]
    internal struct WrappedHeader
    {
        # region Fields

        public int Version;
        /// <summary>
        /// Embedded by value, so its fields follow Version in memory; on 64-bit, 4 padding bytes
        /// come first because the nested struct holds a pointer.
        /// </summary>
        public PackedHeader Header;

        #endregion
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct PackedHeader
    {
        # region Fields

        public int Width;
        public int Height;
        public unsafe byte* Data;
        public int Length;

        #endregion
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NativeHandlePair
    {
        # region Fields

        public unsafe void* Handle;
        public unsafe StatusMessage* Context;

        #endregion
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 8)]
    internal struct NativeStringRecord
    {
        # region Fields

        public readonly unsafe char* Label;
        public readonly unsafe char* Description;
        public int Offset;
        public int Size;
        public long Timestamp;

        #endregion
    }
}
