using System;

namespace BufferSegments
{
    /// <summary>
    /// A segment of an array.
    /// </summary>
    public struct BufferSegment<T>
    {
        public readonly T[] Array;
        public readonly int Offset;
        public readonly int Count;

        public BufferSegment(T[] array, int offset, int count)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (offset < 0 || count < 0 || offset + count > array.Length)
                throw new ArgumentOutOfRangeException(nameof(count));
            Array = array;
            Offset = offset;
            Count = count;
        }

        public T[] ToArray()
        {
            var copy = new T[Count];
            System.Array.Copy(Array, Offset, copy, 0, Count);
            return copy;
        }
    }
}
