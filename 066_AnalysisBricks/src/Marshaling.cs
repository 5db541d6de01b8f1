using System;
using System.Runtime.InteropServices;

namespace Analysis.Bricks
{
    /// <summary>
    /// Options laid out in the 128-byte MarshalData envelope.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OptionsWrapper<T> where T : struct
    {
        public MarshalData Envelope;
    }

    public static class Marshaling
    {
        public static unsafe OptionsWrapper<T> Wrap<T>(T value, int type) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            if (size > MarshalConstants.MaxStructureSize)
                throw new ArgumentException("Structure too large: " + typeof(T).Name);
            var w = new OptionsWrapper<T>();
            w.Envelope.Size = size;
            w.Envelope.Type = type;
            Marshal.StructureToPtr(value, (IntPtr)(&w.Envelope.Data), false);
            *(int*)&w.Envelope.Data = type;
            return w;
        }

        /// <summary>
        /// Address of the payload inside a pinned envelope.
        /// </summary>
        public static IntPtr GetDataPtr(IntPtr envelope)
        {
            return envelope + sizeof(int);
        }
    }
}
