/*
 * Serves the channel status request: after the configuration access check and the channel lookup,
 * it returns the status that ChannelStatusBuilder builds for that channel.
 */
namespace RequestProcessors
{
    using System;

    using Gardalor.Config;
    using Gardalor.Monitoring;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Rest.Exceptions;

    using Logging;

    class ChannelStatusHandler : RestHandlerBase
    {
        readonly Guid _channelId;
        readonly ChannelStatusBuilder _mapper;
        readonly CommonConfig _config;

        public ChannelStatusHandler(Guid channelId, ChannelStatusBuilder mapper, CommonConfig config)
        {
            _channelId = channelId;
            _mapper = mapper;
            _config = config;
        }

        public override object Execute()
        {
            // A user without configuration access is refused before the channel is looked up.
            if (!GetSession().GetUser().HasConfigAccess())
                throw new RestForbiddenException();

            var channel = _config.ChannelsConfig.GetChannel(_channelId);
            // An unknown channel id gives RestNotFoundException.
            if (channel == null)
                throw new RestNotFoundException();

            return _mapper.BuildStatus(channel);
        }
    }
}
