/*
 * REST form of channel settings, holding just the zone list.
 */
using System;
using System.Collections.Generic;

namespace QueueCounter.Common.Rest.Dto
{
    [Serializable]
    internal class QueueCounterRestChannelSettings
    {
        public List<QueueDetectionZone> DetectionZones { get; set; }
    }
}
