namespace RequestProcessors
{
    /// <summary>A part of an array: Array, Offset, Count.</summary>
    public class DataChunk<T>
    {
        public DataChunk(T[] array)
            : this(array, 0, array.Length)
        {
        }

        public DataChunk(T[] array, int offset, int count)
        {
            Array = array;
            Offset = offset;
            Count = count;
        }

        public T[] Array { get; }
        public int Offset { get; }
        public int Count { get; }
    }
}
