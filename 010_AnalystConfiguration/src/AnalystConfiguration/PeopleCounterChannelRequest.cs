/*
 * REST endpoint for one channel's people-counter settings, reached as channels/<id>/peoplecounter.
 * Both verbs need a concrete channel id that exists in the config, otherwise they give not-found.
 * The mapper converts between the channel object and RestPeopleCounterSettings.
 */
namespace AnalystConfiguration
{
    using System;
    using Gardalor.Config;
    using Gardalor.Rest.Exceptions;
    using ConfigStorage.Rest.Configure.Objects.Channels.PeopleCounting;
    using Newtonsoft.Json;

    internal class PeopleCounterChannelRequest : RestEndpointBase
    {
        private readonly Guid mChannelId;
        private readonly PeopleCounterMapper mGroupsFactory;

        public PeopleCounterChannelRequest(Guid channelId, PeopleCounterMapper groupsFactory)
        {
            mChannelId = channelId;
            this.mGroupsFactory = groupsFactory;
        }

        public override object Get(CommonConfig config)
        {
            if (mChannelId == Guid.Empty)
            {
                throw new RestNotFoundException();
            }

            var channel = config.ChannelsConfig.GetChannel(mChannelId);
            if (channel == null)
            {
                throw new RestNotFoundException();
            }

            // The REST view is built from the channel object found in this config.
            return this.mGroupsFactory.GetRestSettings(channel);
        }

        public override object Put(CommonConfig config, string inputString)
        {
            if (mChannelId == Guid.Empty)
            {
                throw new RestNotFoundException();
            }

            var channel = config.ChannelsConfig.GetChannel(mChannelId);
            if (channel == null)
            {
                throw new RestNotFoundException();
            }

            // The body is deserialized as a single settings object and applied directly to the
            // channel found in the config passed in. The response is an empty string.
            RestPeopleCounterSettings restPeopleCounterSettings = JsonConvert.DeserializeObject<RestPeopleCounterSettings>(inputString);

            this.mGroupsFactory.ApplyRestSettings(channel, restPeopleCounterSettings);

            return String.Empty;
        }
    }
}
