/*
 * Holds one channel's list of queue detection zones, and its default holds a single default zone.
 * The copy constructor takes the source's list reference, so both objects share one list.
 */
using System;
using System.Collections.Generic;
using PluginContracts;

namespace QueueCounter.Common
{
    [Serializable]
    [DoNotObfuscate]
    public sealed class ChannelSpecificSettings
    {
        public List<QueueDetectionZone> DetectionZones { get; }

        public ChannelSpecificSettings(List<QueueDetectionZone> detectionZones)
        {
            DetectionZones = detectionZones;
        }

        public ChannelSpecificSettings(ChannelSpecificSettings settings)
        {
            DetectionZones = settings.DetectionZones;
        }


        public static ChannelSpecificSettings GetDefaultSettings()
        {
            return new ChannelSpecificSettings(new List<QueueDetectionZone> {QueueDetectionZone.GetDefaultZone()});
        }
    }
}
