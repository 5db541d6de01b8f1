using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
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

        private int references = 1;

        /// <summary>The array the data lies in, its first index and length (the method forms media code uses).</summary>
        public T[] GetOriginalData() => Array;
        public int FirstByteOffset() => Offset;
        public int AvailableDataLength() => Count;
        public int DataLength() => Count;

        /// <summary>The data in an array of its own.</summary>
        public T[] CollectData()
        {
            var copy = new T[Count];
            System.Array.Copy(Array, Offset, copy, 0, Count);
            return copy;
        }

        /// <summary>Counts more holders of the data (it is not pooled; the count is for those who check it).</summary>
        public int AddRef(int count) => System.Threading.Interlocked.Add(ref references, count);
    }
}
