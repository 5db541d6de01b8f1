using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// A channel's live state as CameraStatisticsCalculator rates it: its streams, the archive share its
    /// recording takes and the status. Connected (Online) while any of its streams delivered frames in the
    /// last 5 s; else the status.
    /// </summary>
    public class CameraStatistic
    {
        public CameraStatistic(Guid id, string name, Dictionary<StreamTypes, StreamStatus> streamsStatuses, double usedSpacePercent, CameraStatus status)
        {
            Id = id;
            Name = name;
            StreamsStatuses = streamsStatuses;
            UsedSpacePercent = usedSpacePercent;
            ConnectionStatus = streamsStatuses.Values.Any(s => s.BitrateMBPerSec > 0) ? CameraStatus.Online : status;
            Status = status.ToString();
        }

        public Guid Id { get; }
        public string Name { get; }
        public Dictionary<StreamTypes, StreamStatus> StreamsStatuses { get; }
        public double UsedSpacePercent { get; }
        public CameraStatus ConnectionStatus { get; }
        public string Status { get; }
        public bool AltEnabled => StreamsStatuses.TryGetValue(StreamTypes.Alternative, out var alt) && alt.Exist;
        /// <summary>The bitrate of the stream the channel records, while its archive is on (Mbps).</summary>
        public double WriteVideoMbps { get; set; }
    }
}
