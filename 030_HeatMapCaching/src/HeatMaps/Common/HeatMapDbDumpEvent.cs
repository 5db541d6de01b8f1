/*
 * Event that carries a byte activity map and its size for saving, stamped with the hour and
 * weekday at the moment it is built.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace HeatMaps.Common
{
    /// <summary>
    /// Событие сохранения базы
    /// </summary>
    [Serializable]
    [Guid("0CE8C85E-1ABE-4687-B075-2DDE61F164F7")]
    [PluginComponent]
    [EventSaveable(EventSaveMode.AutomaticAndForced, "HeatMapDb", EventGenerationFrequency.RuleStartup)]
    public class HeatMapDbDumpEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0)]
        public byte[] SerializedAggregator;

        [EventFieldSaveableOrScenariesUsable(1)]
        public int Width;

        [EventFieldSaveableOrScenariesUsable(2)]
        public int Height;

        [EventFieldSaveableOrScenariesUsable(3)]
        public int HourNum;

        [EventFieldSaveableOrScenariesUsable(4)]
        public int DayOfWeek;

        /// <summary>
        /// Конструктор события
        /// </summary>
        /// <param name="serializedAggregator">Накопленная карта активности</param>
        public HeatMapDbDumpEvent(MotionActivity<byte> serializedAggregator)
        {
            SerializedAggregator = serializedAggregator.Field;
            Width = serializedAggregator.Width;
            Height = serializedAggregator.Height;
            // Hour and weekday come from the local clock at construction, not from the map's own
            // period; the weekday is stored as an int with Sunday as 0.
            HourNum = DateTime.Now.Hour;
            DayOfWeek = (int) DateTime.Now.DayOfWeek;
            // The map's Period is stored as text in the inherited Comment field.
            Comment = serializedAggregator.Period.ToString();
        }
    }
}
