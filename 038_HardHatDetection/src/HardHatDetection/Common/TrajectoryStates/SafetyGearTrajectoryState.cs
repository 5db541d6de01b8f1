/*
 * Immutable snapshot of one tracked object's safety gear checks: head and hard hat, safety vest
 * and clothes colour each have a result, an alarm flag and an alarm frame count, on top of the
 * base rectangle, overall alarm and overall frame count. TrajectoryStateVisualizationEvent can
 * carry these states in its TrajectoryState list.
 */
using System;
using System.Windows;
using Gardalor.RealTimeFrameProviding;

namespace HardHatDetection.Common.TrajectoryStates
{
    [Serializable]
    public class SafetyGearTrajectoryState : TrajectoryState
    {
        /// <summary>
        /// Arguments are positional and many share a type, so the three alarm flags and the three
        /// frame counts must each be passed in head, vest, colour order to land in the right
        /// properties.
        /// </summary>
        public SafetyGearTrajectoryState(
            HeadDetectionResultType headDetectionResult,
            SafetyVestResultType safetyVestResult,
            ClothesColorResultType clothesColorResult,
            Rect lastNodeRect,
            bool alarm,
            int alarmFrameCount,
            bool isHeadDetectionAlarm,
            bool isSafetyVestAlarm,
            bool isClothesColorAlarm,
            int headDetectionAlarmFrameCount,
            int safetyVestAlarmFrameCount,
            int clothesColorAlarmFrameCount)
            : base(lastNodeRect, alarm, alarmFrameCount)
        {
            HeadDetectionResult = headDetectionResult;
            SafetyVestResult = safetyVestResult;
            ClothesColorResult = clothesColorResult;

            IsHeadDetectionAlarm = isHeadDetectionAlarm;
            IsSafetyVestAlarm = isSafetyVestAlarm;
            IsClothesColorAlarm = isClothesColorAlarm;

            HeadDetectionAlarmFrameCount = headDetectionAlarmFrameCount;
            SafetyVestAlarmFrameCount = safetyVestAlarmFrameCount;
            ClothesColorAlarmFrameCount = clothesColorAlarmFrameCount;
        }

        /// <summary>
        /// Only the rectangle varies; every result is Undefined, every alarm flag false and every
        /// count 0.
        /// </summary>
        public static SafetyGearTrajectoryState GetDefaultState(Rect lastNodeRect)
        {
            return new SafetyGearTrajectoryState(
                HeadDetectionResultType.Undefined,
                SafetyVestResultType.Undefined,
                ClothesColorResultType.Undefined,
                lastNodeRect,
                false, 
                0,
                false,
                false,
                false,
                0,
                0,
                0);
        }

        public HeadDetectionResultType HeadDetectionResult { get; }
        public bool IsHeadDetectionAlarm { get; }
        public int HeadDetectionAlarmFrameCount { get; }

        public SafetyVestResultType SafetyVestResult { get; }
        public bool IsSafetyVestAlarm { get; }
        public int SafetyVestAlarmFrameCount { get; }
        
        public ClothesColorResultType ClothesColorResult { get; }
        public bool IsClothesColorAlarm { get; }
        public int ClothesColorAlarmFrameCount { get; }
    }
}
