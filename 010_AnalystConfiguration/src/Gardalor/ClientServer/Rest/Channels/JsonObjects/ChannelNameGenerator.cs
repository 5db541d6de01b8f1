using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    [Serializable]

    public class ChannelNameGenerator
    {
        /// <summary>The names given by this generator, by channel id.</summary>
        private readonly Dictionary<Guid, string> _channelToName = new Dictionary<Guid, string>();

        public ChannelNameGenerator()
        {
        }

        public ChannelNameGenerator(dynamic channelsConfig)
        {
            ChannelsConfig = channelsConfig;
        }

        public dynamic ChannelsConfig { get; set; }

        /// <summary>
        /// The default name template ("Camera") with the lowest number no channel of the config, nor one named
        /// by this generator, carries (Camera 1, Camera 2 ...).
        /// </summary>
        public dynamic AllocateNewChannelName()
        {
            var template = new LocalizationResources.StorageText("ConfigStorage.Channels.DefaultNameTemplate").Localize();
            var used = new HashSet<string>(_channelToName.Values, StringComparer.OrdinalIgnoreCase);
            if (ChannelsConfig != null)
                foreach (Gardalor.Config.SecChannel channel in ChannelsConfig.SecChannels)
                    used.Add(channel.Name ?? string.Empty);
            var number = 1;
            while (used.Contains(template + " " + number))
                number++;
            return template + " " + number;
        }

        public void AddChannelToChannelToNameMap(dynamic channel) => _channelToName[(Guid)channel.Id] = (string)channel.Name;
    }
}
