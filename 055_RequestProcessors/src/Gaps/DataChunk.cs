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
    }
}
