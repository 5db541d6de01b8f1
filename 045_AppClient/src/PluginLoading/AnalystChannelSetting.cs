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

        /// <summary>
        /// The analyst's settings: an object, or the bytes the channel's config stores for it.
        /// </summary>
        public object Settings { get; }

        /// <summary>
        /// The analyst's settings object: the stored bytes deserialised, or the object as given.
        /// </summary>
        public object ReadSettings() => Settings is byte[] bytes ? Gardalor.Util.SerializationHelper.Deserialize(bytes) : Settings;

        /// <summary>
        /// The channel's config (zones, perspective), when the server starts the analyst.
        /// </summary>
        public Gardalor.Config.SecChannel Channel { get; set; }

        /// <summary>
        /// The server's system configuration the analyst's host gives it, when the server starts the analyst.
        /// </summary>
        public Gardalor.Common.ISystemConfiguration Configuration { get; set; }

        /// <summary>
        /// The server's archive the analyst's host gives it (its event search), when the server starts the analyst.
        /// </summary>
        public Gardalor.Common.IArchiveService Archive { get; set; }
    }
}
