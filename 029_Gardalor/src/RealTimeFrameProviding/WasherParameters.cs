/*
 * Serializable washer settings: an empty abstract base and one concrete subclass. The subclass
 * holds the preset to move to before washing, an optional preset for afterwards, and timing
 * values.
 */
using System;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [SerializationMarker]
    public abstract class WasherParameters
    {
        protected WasherParameters()
        {
        }
    }

    [Serializable]
    [SerializationMarker]
    public class BewardWasherParameters : WasherParameters
    {
        private int _preWashPresetNumber;
        /// <summary>
        /// Nullable, and left null unless it is set.
        /// </summary>
        private int? _afterWashPresetNumber;

        public int PreWashPresetNumber
        {
            get { return _preWashPresetNumber; }
            set { _preWashPresetNumber = value; }
        }

        public int? AfterWashPresetNumber
        {
            get { return _afterWashPresetNumber; }
            set { _afterWashPresetNumber = value; }
        }

        /// <summary>
        /// Timing defaults, in milliseconds as the names give them: start delay 2500, duration
        /// 4000, one repetition with a 1000 delay between repeats, and wiper duration 8000. None of
        /// these values is range-checked.
        /// </summary>
        private int _startDelayMs = 2500;
        public int StartDelayMs
        {
            get { return _startDelayMs; }
            set { _startDelayMs = value; }
        }

        private int _durationMs = 4000;
        public int DurationMs
        {
            get { return _durationMs; }
            set { _durationMs = value; }
        }

        private int _repeatCount = 1;
        public int RepeatCount
        {
            get { return _repeatCount; }
            set { _repeatCount = value; }
        }

        private int _repeatDelayMs = 1000;
        public int RepeatDelayMs
        {
            get { return _repeatDelayMs; }
            set { _repeatDelayMs = value; }
        }

        private int _wiperDurationMs = 8000;
        public int WiperDurationMs
        {
            get { return _wiperDurationMs; }
            set { _wiperDurationMs = value; }
        }

    }

}
