using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Logging
{
    /// <summary>A channel's settings as the request layer reads them (the config's SecChannel).</summary>
    public class ChannelInfo2 : ChannelDescriptor
    {
        public bool IsDisabled { get; set; }
        public Guid DevTypeId { get; set; }
        public bool IsSoundOn { get; set; }
        public bool ArchiveEnabled { get; set; }
        public bool IsSoundRecOn { get; set; }
        /// <summary>The config's channel this was made from (its streams' settings).</summary>
        public SecChannel Source { get; set; }

        public static implicit operator ChannelInfo2(SecChannel channel) => channel == null ? null : new ChannelInfo2
        {
            Id = channel.Id, Name = channel.Name, IsDisabled = channel.IsDisabled, DevTypeId = channel.DevTypeId, IsSoundOn = channel.IsSoundOn,
            ArchiveEnabled = channel.ArchiveEnabled, IsSoundRecOn = channel.IsSoundRecOn, Source = channel
        };
    }
}
