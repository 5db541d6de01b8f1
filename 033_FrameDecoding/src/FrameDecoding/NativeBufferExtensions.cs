/*
 * Copies a native buffer into a new managed byte array of its Length; a zero-length buffer gives
 * an empty array without reading the pointer.
 */
using BufferContracts;
using System.Runtime.InteropServices;

namespace FrameDecoding
{
    static class NativeBufferExtensions
    {
        public static byte[] ToByteArray(this NativeBufferBase slot)
        {
            var arr = new byte[slot.Length];
            if (slot.Length != 0)
            {
                Marshal.Copy(slot.Pointer, arr, 0, slot.Length);
            }

            return arr;
        }
    }
}
