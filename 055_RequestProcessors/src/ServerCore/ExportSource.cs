using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>One channel's interval to export.</summary>
    public class ExportSource
    {
        public ExportSource(Guid channelId, string channelName, bool fromDevice, RotationModes rotation, Guid devTypeId, bool withSound, TimeZoneInfo timeZone,
            Gardalor.Action_.TimeInterval interval)
        {
            ChannelId = channelId;
            ChannelName = channelName;
            FromDevice = fromDevice;
            Rotation = rotation;
            DevTypeId = devTypeId;
            WithSound = withSound;
            TimeZone = timeZone;
            Interval = interval;
        }

        public Guid ChannelId { get; }
        public string ChannelName { get; }
        /// <summary>From the camera's own archive rather than the server's.</summary>
        public bool FromDevice { get; }
        public RotationModes Rotation { get; }
        public Guid DevTypeId { get; }
        public bool WithSound { get; }
        public TimeZoneInfo TimeZone { get; }
        public Gardalor.Action_.TimeInterval Interval { get; }
    }
}
