/*
 * Event carrying a rectangle plus a DetectorState fixed at construction; unlike the alarm events
 * it has no Guid or event source attribute.
 */
using System;
using System.Windows;
using Gardalor.RealTimeFrameProviding;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    public class SmokeFireBaseEvent : RectContainingEvent
    {
        private readonly DetectorState _state;

        public DetectorState State => _state;

        public SmokeFireBaseEvent(Rect smokeZoneFrame, DetectorState state)
        {
            Rect = smokeZoneFrame;
            _state = state;
        }
    }
}
