/*
 * REST endpoint for the channel collection and for single channels, keyed by the id taken from the
 * URL; Guid.Empty stands for the whole collection. Reads go through the controller's summary and
 * description builders. Writes check each deserialized RestChannelDescription and then pass it to
 * UpdateChannel, which works on the CommonConfig given to the method.
 */
namespace AnalystConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Gardalor.ClientServer.Rest.Channels.JsonObjects;
    using Gardalor.Config;
    using Gardalor.Rest.Exceptions;
    using Newtonsoft.Json;

    internal class ChannelsRequest : RestEndpointBase
    {
        private readonly Guid mChannelId;
        private readonly ChannelRestController mGroupsFactory;

        public ChannelsRequest(Guid channelId, ChannelRestController groupsFactory)
        {
            mChannelId = channelId;
            this.mGroupsFactory = groupsFactory;
        }

        public override object Get(CommonConfig config)
        {
            if (mChannelId == Guid.Empty)
            {
                // Builds one summary per SecChannels entry, in config order, so an empty config
                // gives an empty list.
                return config.ChannelsConfig.SecChannels.Select(sc => this.mGroupsFactory.GetChannelSummary(config, sc.Id)).ToList();
            }

            if (config.ChannelsConfig.GetChannel(mChannelId) == null)
            {
                throw new RestNotFoundException();
            }

            return this.mGroupsFactory.GetChannelDescription(config, mChannelId);
        }

        /// <summary>
        /// Creation is only allowed on the collection URL; a request that names an id gets
        /// not-found.
        /// </summary>
        public override object Post(CommonConfig config, string inputString)
        {
            if (mChannelId != Guid.Empty)
            {
                throw new RestNotFoundException();
            }

            List<RestChannelDescription> channels = JsonConvert.DeserializeObject<List<RestChannelDescription>>(inputString);

            if (!channels.Any())
            {
                throw new RestParsingException("no channels to add");
            }

            foreach (var channel in channels)
            {
                // A missing id is filled with a new GUID, so the returned RestObjectsCreated
                // carries the ids that were actually used.
                if (channel.Id == Guid.Empty)
                {
                    channel.Id = Guid.NewGuid();
                }

                if (config.ChannelsConfig.HasSecChannel(channel.Id))
                {
                    throw new RestParsingException("value of Id is incorrect (dublicate in config)");
                }

                if (channel.ServerBindingsSettings == null)
                {
                    throw new RestParsingException("value of ServerBindingsSettings is empty");
                }

                // Entries are applied one at a time. When a later entry fails a check, the earlier
                // ones have already been passed to UpdateChannel on this config.
                this.mGroupsFactory.UpdateChannel(config, channel);
            }

            return new RestObjectsCreated(channels.Select(channel => channel.Id).ToList()
                );
        }

        public override object Put(CommonConfig config, string inputString)
        {
            if (mChannelId != Guid.Empty)
            {
                throw new RestNotFoundException();
            }

            List<RestChannelDescription> channels = JsonConvert.DeserializeObject<List<RestChannelDescription>>(inputString);

            if (!channels.Any())
            {
                throw new RestParsingException("no channels to modify");
            }

            foreach (var channel in channels)
            {
                // Unlike Post, every entry must already exist. The message reads "value of Id
                // (<guid>) ..." because the format string places the name before the id.
                if (config.ChannelsConfig.GetChannel(channel.Id) == null)
                {
                    throw new RestParsingException(
                        string.Format("value of {1} ({0}) is incorrect, bacause channel is not found in config",
                        channel.Id,
                        nameof(channel.Id))
                        );
                }

                this.mGroupsFactory.UpdateChannel(config, channel);
            }

            return string.Empty;
        }

        public override void Delete(CommonConfig config)
        {
            // Deleting needs an existing channel; on the collection URL the lookup is made with
            // Guid.Empty.
            if (config.ChannelsConfig.GetChannel(mChannelId) == null)
            {
                throw new RestNotFoundException();
            }

            config.ChannelsConfig.RemoveSecChannel(mChannelId);
        }
    }
}
