using System;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// A channel's setting that names an analyst to run on it, with the analyst's settings.
    /// </summary>
    public class AnalystChannelSetting
    {
        public AnalystChannelSetting(Guid channelId, Guid analystId, object settings)
        {
            ChannelId = channelId;
            AnalystId = analystId;
            Settings = settings;
        }

        public Guid ChannelId { get; }

        public Guid AnalystId { get; }

        public object Settings { get; }
    }
}
