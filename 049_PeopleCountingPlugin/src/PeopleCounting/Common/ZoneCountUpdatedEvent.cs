/*
 * A serializable raw event with a fixed GUID that carries a list of zone and count pairs; the
 * constructor stores the given list itself, so the caller and the event share it.
 */
using System;
using Gardalor.Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Gardalor.Analysis.TrackerNS;
using Gardalor.RealTimeFrameProviding;

namespace PeopleCounting.Common
{
    [Serializable]
    [SerializationMarker]
    [GuidAttribute("36A63B8E-3E9D-403B-88BF-49270B6328EF")]
    public class ZoneCountUpdatedEvent : RawEvent
    {
        private List<Tuple<PeopleCountingZone, long>> _zoneData;

        public ZoneCountUpdatedEvent(List<Tuple<PeopleCountingZone, long>> zoneData)
        {
            _zoneData = zoneData;
        }

        public List<Tuple<PeopleCountingZone, long>> ZoneData
        {
            get { return _zoneData; }
        }
    }
}
