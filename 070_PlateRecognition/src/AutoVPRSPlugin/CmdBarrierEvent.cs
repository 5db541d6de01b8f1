/*
 * Abstract base shared by the barrier open and close command events, adding no members to
 * RawEvent.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using PlateRecognition.Settings;
using Markers;

namespace AutoVPRSPlugin
{
    [Serializable]
    [EventMarker]
    public abstract class CmdBarrierEvent : RawEvent
    {

    }
}
