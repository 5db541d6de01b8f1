using System;
using Gardalor;

namespace RequestProcessors
{
    /// <summary>
    /// ByteSegment as referenced data, so it can travel in ReferencedList/ReferencedEnumerable (a copy
    /// shares the same bytes; nothing is pooled, so disposing frees nothing), and its members under the
    /// other names the RTP/RTSP code uses.
    /// </summary>
    public partial class ByteSegment : IReferencedData
    {
        public IReferencedData CreateReferencedCopy() => ShareSegment();

        public void Dispose()
        {
        }

        public byte this[int index]
        {
            get => GetAt(index);
            set => SetAt(index, value);
        }

        public byte[] Array => GetBuffer();
        public byte[] Buffer => GetBuffer();
        public int Offset => GetOffset();
        public int Count => GetLength();
        public int Length => GetLength();
        public byte[] GetArray() => GetBuffer();
        public int GetArrayOffset() => GetOffset();

        /// <summary>Another reference to the same bytes.</summary>
        public ByteSegment ShareSegment() => new ByteSegment(GetBuffer(), GetOffset(), GetLength());

        /// <summary>A part of this segment (same bytes).</summary>
        public ByteSegment Slice(int offset, int length) => new ByteSegment(GetBuffer(), GetOffset() + offset, length);

        /// <summary>A copy of a part of this segment in its own array.</summary>
        public ByteSegment DropData(int offset, int length)
        {
            var data = new byte[length];
            System.Buffer.BlockCopy(GetBuffer(), GetOffset() + offset, data, 0, length);
            return new ByteSegment(data);
        }

        /// <summary>A copy of this segment in its own array.</summary>
        public ByteSegment Copy() => DropData(0, GetLength());
    }
}
