/*
 * Keeps a byte array field and T's marshaled size, computed once per instance.
 */
using System.Runtime.InteropServices;

namespace FrameDecoding
{
    class StructBuffer<T> where T : struct, IBufferSize
    {
        byte[] _bytes = null;

        private int StructSize => _structSize;

        readonly int _structSize = Marshal.SizeOf<T>();
    }
}
