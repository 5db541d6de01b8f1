/*
 * Base trajectory snapshot with the last rectangle, an alarm flag and an alarm frame count; the
 * constructor is protected, so only subclasses create instances.
 */
using System;
using System.Windows;

namespace HardHatDetection.Common.TrajectoryStates
{
    [Serializable]
    public class TrajectoryState
    {
        protected TrajectoryState(Rect lastNodeRect, bool alarm, int alarmFrameCount)
        {
            LastNodeRect = lastNodeRect;
            Alarm = alarm;
            AlarmFrameCount = alarmFrameCount;
        }

        public Rect LastNodeRect { get; }
        public bool Alarm { get; }
        public int AlarmFrameCount { get; }
    }
}
