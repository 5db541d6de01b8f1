/*
 * Snapshot of one tracked face: its result type, its last rectangle and time, and an alarm flag,
 * all fixed by the constructor.
 */
using System;
using PluginContracts;
using Rect = System.Windows.Rect;

namespace MaskDetection.Common
{
    [ModuleMarker]
    [Serializable]
    public sealed class TrajectoryState
    {
        public DetectionResultType ResultType { get; }
        public Rect LastNodeRect { get; }
        public DateTime LastNodeTime { get; }
        public bool Alarm { get; }
        /// <summary>
        /// The only settable member, so whoever holds the snapshot can update the alarm frame count
        /// after creating it.
        /// </summary>
        public int AlarmFrameCount { get; set; }

        public TrajectoryState(DetectionResultType resultType, Rect lastNodeRect, DateTime lastNodeTime, bool alarm, int alarmFrameCount)
        {
            ResultType = resultType;
            LastNodeRect = lastNodeRect;
            Alarm = alarm;
            AlarmFrameCount = alarmFrameCount;
            LastNodeTime = lastNodeTime;
        }
    }
}
