/*
 * Carries the fire and smoke rectangles to draw for a frame and exposes them read-only. It is
 * excluded from scenarios and shares the plugin's event source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    [EventNotUseInScenarios]
    [Guid("A978E433-F749-4A67-8919-7655E93034C1")]
    [EventSource("F41B3543-2738-4D8B-9FCE-E2399A7E9220")]
    public class SmokeFireVisualisationEvent : RawEvent
    {
        private readonly List<Rect> _fireRects;
        private readonly List<Rect> _smokeRects;

        /// <summary>
        /// Keeps the caller's lists by reference, so later changes to them show through FireRects
        /// and SmokeRects.
        /// </summary>
        public SmokeFireVisualisationEvent(List<Rect> fireRects, List<Rect> smokeRects)
        {
            _fireRects = fireRects;
            _smokeRects = smokeRects;
        }

        public IReadOnlyList<Rect> FireRects => _fireRects;

        public IReadOnlyList<Rect> SmokeRects => _smokeRects;
    }
}
