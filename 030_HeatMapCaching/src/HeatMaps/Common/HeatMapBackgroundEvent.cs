/*
 * Event that snapshots an ImageFrame into five saveable fields: width, height, stride, bits per
 * pixel and the pixel data. Its Guid is the same value that ArchiveFrameLayer keeps in
 * backgroundEventGuid.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using Gardalor.RealTimeFrameProviding;

namespace HeatMaps.Common
{
    /// <summary>
    /// Событие фонового изображения
    /// </summary>
    [Serializable]
    [Guid("FD3429DE-17BF-40E6-B30D-B1B04811926A")]
    [PluginComponent]
    [EventSaveable(EventSaveMode.AutomaticAndForced, "HeatMapBackground", EventGenerationFrequency.RuleStartup)]
    public class HeatMapBackgroundEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0)]
        public int Width;

        [EventFieldSaveableOrScenariesUsable(1)]
        public int Height;

        [EventFieldSaveableOrScenariesUsable(2)]
        public int Stride;

        [EventFieldSaveableOrScenariesUsable(3)]
        public int BitPerPixel;

        [EventFieldSaveableOrScenariesUsable(4)]
        public byte[] Data;

        /// <summary>
        /// Конструктор события
        /// </summary>
        /// <param name="image">Фоновое изображение</param>
        public HeatMapBackgroundEvent(ImageFrame image)
        {
            // Each value is read once from the frame's accessor methods when the event is built.
            Width = image.yWRJBfJAlO0();
            Height = image.fieJBZUDgb3();
            Stride = image.vnVJB0quWTK();
            BitPerPixel = image.EpFJBByuYPU();
            Data = image.R0yJBAGeUJZ();
        }
    }
}
