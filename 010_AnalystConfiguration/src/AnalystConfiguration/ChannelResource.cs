/*
 * Serves one channel's analyst settings over REST. A subclass fixes the analyst id, and the base
 * keeps a binding built from it. Get and Put both resolve the channel first and then hand it to
 * that binding. Put applies the enabled state from the body before saving the same body.
 */
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using System;

namespace AnalystConfiguration
{
    internal abstract class ChannelResource : RestEndpointBase
    {
        private readonly Guid _channelId;
        private readonly ChannelAnalystBinding _analystBinding;

        /// <summary>
        /// The analyst id is used only to build the binding and is not kept as a field of its own.
        /// </summary>
        protected ChannelResource(Guid channelId, Guid analystId)
        {
            _channelId = channelId;
            _analystBinding = new ChannelAnalystBinding(analystId);
        }

        protected ChannelAnalystBinding GetChannelOperations()
        {
            return _analystBinding;
        }

        public override object Get(CommonConfig cfg)
        {
            var channel = GetChannel(cfg);
            return GetChannelOperations().GetAnalystState(cfg, channel);
        }

        public override object Put(CommonConfig cfg, string body)
        {
            // Checked before the channel lookup, so an empty body gives a parsing error even when
            // the channel id is unknown.
            if (string.IsNullOrEmpty(body))
            {
                throw new RestParsingException("Body is empty");
            }

            var channel = GetChannel(cfg);
            GetChannelOperations().ApplyEnabledState(channel, body);
            GetChannelOperations().SaveAnalystState(cfg, channel, body);
            return string.Empty;
        }

        protected SecChannel GetChannel(CommonConfig cfg)
        {
            // Guid.Empty is rejected before the config is searched, and both failures surface as
            // not-found.
            if (_channelId == Guid.Empty)
            {
                throw new RestNotFoundException("Channel ID should not be Guid.Empty");
            }

            var channel = cfg.ChannelsConfig.GetChannel(_channelId);
            if (channel == null)
            {
                throw new RestNotFoundException($"Camera with ID {_channelId} was not found");
            }

            return channel;
        }
    }
}
