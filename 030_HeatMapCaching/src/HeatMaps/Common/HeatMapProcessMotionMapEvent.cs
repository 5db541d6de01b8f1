/*
 * Event that carries a compressed motion map with its size and timestamp; every value except
 * TimeStamp is fixed at construction, while TimeStamp can be reassigned afterwards.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace HeatMaps.Common
{
    /// <summary>
    /// Событие со сжатой картой движения
    /// </summary>
    [Serializable]
    [Guid("3BF22D27-D437-4C3B-B324-2584030AC19E")]
    [PluginComponent]
    [DistributeEventOnArchiveServer(false, true)]
    public class HeatMapProcessMotionMapEvent : RawEvent
    {
        /// <summary>
        /// Callers pass height before width, the reverse of the property order below.
        /// </summary>
        public HeatMapProcessMotionMapEvent(byte[] compressedMotionObjectMapBytes, int height, int width, DateTime timeStamp)
        {
            CompressedMotionObjectMapBytes = compressedMotionObjectMapBytes;
            Height = height;
            Width = width;
            TimeStamp = timeStamp;
        }

        public byte[] CompressedMotionObjectMapBytes { get; }
        public int Height { get; }
        public int Width { get; }

        public DateTime TimeStamp { get; set; }
    }

}
