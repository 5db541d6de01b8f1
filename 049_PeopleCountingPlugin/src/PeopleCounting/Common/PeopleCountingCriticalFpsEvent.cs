/*
 * Immutable raw event reporting a measured frame rate and whether it counts as critical; the
 * constructor stores both as given, so whoever raises the event decides what is critical.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace PeopleCounting.Common
{
    [PIvZFiJVCxbvBblq5HLd]
    [Guid("84B48717-936F-4EC3-9CE0-04BCBDB255BC")]
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    public class PeopleCountingCriticalFpsEvent : RawEvent
    {
        public bool IsFpsCritical { get; }
        public double Fps { get; }

        public PeopleCountingCriticalFpsEvent(bool isFpsCritical, double fps)
        {
            Fps = fps;
            IsFpsCritical = isFpsCritical;
        }
    }
}
