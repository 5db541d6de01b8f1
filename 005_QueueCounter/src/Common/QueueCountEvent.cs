/*
 * Packs per-zone queue counts into the event's Comment string and parses them back into QueueZone
 * values. The format is entries separated by ';', each written as zoneNumber:count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace QueueCounter.Common
{
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    [EventLocalizedName("Plugins.QueueCounter.QueueCountEventName")]
    [Guid("9F5D8D14-E55D-4585-BB7F-C8C4BCA1EEFF")]
    [EventSource("35FC4843-AE5F-4954-8C38-B899224ED576")]
    [EventNotUseInScenarios]
    [EventSaveable(EventSaveMode.Range, "Queue", EventGenerationFrequency.LongInterval)]
    [EventIsUsedInHttpApi]
    [DoNotObfuscate]
    public class QueueCountEvent : RawEvent
    {
        /// <summary>
        /// Recomputed on every access, so each read parses Comment again and returns a new list.
        /// </summary>
        [EventPropertyIsUsedInHttpApi] public List<QueueZone> ZoneDatas => ConvertCommentToZoneDatas(Comment);

        public QueueCountEvent(string comment)
        {
            Comment = comment;
        }

        private static List<QueueZone> ConvertCommentToZoneDatas(string comment)
        {
            var zones = new List<QueueZone>();
            var splitComment = comment.Split(';');
            foreach (var zone in splitComment)
            {
                if (string.IsNullOrEmpty(zone))
                {
                    continue;
                }

                var stringData = zone.Split(':');
                // Entries without ':' or with non-integer parts are skipped silently, and parts
                // after the second are ignored. Example: "1:4;2:x;;3:0:9" yields (1,4) and (3,0).
                if (stringData.Length > 1 && int.TryParse(stringData[0], out var zoneNumber) && int.TryParse(stringData[1], out var count))
                {
                    var data = new QueueZone
                    {
                        ZoneNumber = zoneNumber,
                        Count = count
                    };
                    zones.Add(data);
                }
            }

            return zones;
        }
    }
}
