using System;

namespace BufferContracts
{
    /// <summary>A frame size; Flex means "keep the decoder's own size", Empty is 0x0.</summary>
    public struct FrameSize : IEquatable<FrameSize>
    {
        public static readonly FrameSize Empty = new FrameSize(0, 0);
        public static readonly FrameSize Flex = new FrameSize(-1, -1);
        /// <summary>The size a GPU decoder is first opened with: its own (as Flex).</summary>
        public static readonly FrameSize HardwareAcceleratedDecodingSafeMode = Flex;

        public readonly int Width;
        public readonly int Height;

        public FrameSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public bool IsFlex => Width < 0 || Height < 0;
        public bool IsEmpty => Width == 0 && Height == 0;

        public bool Equals(FrameSize other) => Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is FrameSize other && Equals(other);
        public override int GetHashCode() => (Width * 397) ^ Height;
        public static bool operator ==(FrameSize a, FrameSize b) => a.Equals(b);
        public static bool operator !=(FrameSize a, FrameSize b) => !a.Equals(b);
        public override string ToString() => Width + "x" + Height;
    }

    /// <summary>Encoded bytes of one frame: a segment of a byte array.</summary>
    public class UndecodedData
    {
        public readonly byte[] UnSafeBuffer;
        public readonly int Offset;
        private readonly int length;

        public UndecodedData(byte[] buffer) : this(buffer, 0, buffer.Length) { }

        public UndecodedData(byte[] buffer, int offset, int length)
        {
            UnSafeBuffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
            Offset = offset;
            this.length = length;
        }

        public int Length => length;
        public byte this[int index] => UnSafeBuffer[Offset + index];
        public byte[] GetArray() => UnSafeBuffer;
        public int GetOffset() => Offset;
        public int GetCount() => length;
        public int GetLength() => length;
        public byte[] GetBuffer() => UnSafeBuffer;
        public int GetBufferSize() => length;
        /// <summary>The index of the frame these bytes belong to in its stream (0 unless set).</summary>
        public int FrameIndex { get; set; }
        public int GetFrameIndex() => FrameIndex;

        public byte[] ToArray()
        {
            var copy = new byte[length];
            Buffer.BlockCopy(UnSafeBuffer, Offset, copy, 0, length);
            return copy;
        }
    }
}
