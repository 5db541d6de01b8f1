using System.Linq;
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
    /// <summary>The server's settings for archive exports: the time zone of a channel's server.</summary>
    public class ExportSettings
    {
        private readonly Gardalor.ConfigProviding.IServersConfigReader serversConfigReader;

        public ExportSettings(Gardalor.ConfigProviding.IServersConfigReader serversConfigReader)
        {
            this.serversConfigReader = serversConfigReader;
        }

        /// <summary>The time zone set for the server the channel is bound to; this machine's when none is set or known.</summary>
        public TimeZoneInfo GetTimeZone(Guid channelId)
        {
            var config = serversConfigReader?.GetConfig();
            if (config?.ChannelBindings != null && config.ChannelBindings.TryGetValue(channelId, out var bindings))
            {
                var zone = config.Servers?.FirstOrDefault(s => s.Id == bindings.ServerId)?.TimeZoneId;
                try
                {
                    if (!string.IsNullOrEmpty(zone))
                        return TimeZoneInfo.FindSystemTimeZoneById(zone);
                }
                catch (TimeZoneNotFoundException)
                {
                }
            }
            return TimeZoneInfo.Local;
        }
    }
}
