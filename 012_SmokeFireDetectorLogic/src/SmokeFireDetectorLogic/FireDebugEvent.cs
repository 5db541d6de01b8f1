/*
 * Carries a free-form debug string for one frame. It shares the plugin's event source but is kept
 * out of scenarios.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [EventSource("F41B3543-2738-4D8B-9FCE-E2399A7E9220")]
    [EventNotUseInScenarios]
    [Guid("13DD900F-3132-4C72-8E48-0CAEF8EF2518")]
    public class FireDebugEvent : RawEvent
    {
        private readonly string _debugString;

        public FireDebugEvent(string debugString, DateTime frameTimeUtc)
        {
            _debugString = debugString;
            // Stamped with the frame's UTC time, not the time the event is built.
            EventTime = frameTimeUtc;
        }

        public string DebugString => _debugString;
    }
}
