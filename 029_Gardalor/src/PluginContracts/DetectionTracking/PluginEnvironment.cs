using System.Collections.Generic;
using Gardalor.Config;

namespace DetectionTrackingBaseAnalyst
{
    /// <summary>
    /// What a picture analyst is started with on a channel: the channel's settings and its own.
    /// </summary>
    public class PluginEnvironment
    {
        public ChannelSettings channelSettings = new ChannelSettings();
        public PluginSettings pluginSettings = new PluginSettings();
    }

    /// <summary>
    /// The server's role and the channel's motion-detection zones (each with the smallest object
    /// it accepts, relative to the picture).
    /// </summary>
    public class ChannelSettings
    {
        public Gardalor.Config.ServerRole ServerRole;
        public List<MDZoneDef> mdZones = new List<MDZoneDef>();
    }

    public class PluginSettings
    {
        /// <summary>
        /// For this analyst: a List&lt;object&gt; of the dependent analysts' settings (their
        /// detection and tracking options).
        /// </summary>
        public object channelSpecificSettings;
    }
}
