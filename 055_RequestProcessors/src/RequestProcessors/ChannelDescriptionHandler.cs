/*
 * Serves the channel description request. With an empty channel id it returns a summary of every
 * configured channel; otherwise it returns the full description of one channel.
 */
namespace RequestProcessors
{
    using System;
    using System.Linq;

    using Gardalor.Config;
    using Gardalor.ClientServer.Rest.Channels.JsonObjects;
    using Gardalor.Rest.Exceptions;

    using Logging;

    class ChannelDescriptionHandler : RestHandlerBase
    {
        readonly Guid _channelId;
        readonly ChannelDescriptionBuilder _mapper;
        readonly CommonConfig _config;

        public ChannelDescriptionHandler(Guid channelId, ChannelDescriptionBuilder mapper, CommonConfig config)
        {
            _channelId = channelId;
            _mapper = mapper;
            _config = config;
        }

        public override object Execute()
        {
            // Access is checked first, so a user without configuration access gets
            // RestForbiddenException whether or not the channel exists.
            if (!GetSession().GetUser().HasConfigAccess())
                throw new RestForbiddenException();

            if (_channelId == Guid.Empty)
            {
                // ToList builds every summary right here, so a failure for any single channel
                // fails the whole list.
                return _config.ChannelsConfig.SecChannels.Select(c => _mapper.BuildChannelSummary(_config, c.Id)).ToList();
            }

            // A missing channel yields RestNotFoundException here, so the builder's own
            // RestUnknownException is not reached on this path.
            if (_config.ChannelsConfig.GetChannel(_channelId) == null)
                throw new RestNotFoundException();

            return _mapper.BuildChannelDescription(_config, _channelId);

        }
    }
}
