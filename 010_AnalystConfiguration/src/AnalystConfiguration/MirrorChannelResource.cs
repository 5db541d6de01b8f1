/*
 * A channel resource whose Put also writes the same body through a second binding, after the base
 * binding has applied and saved it.
 */
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using System;

namespace AnalystConfiguration
{
    internal class MirrorChannelResource : ChannelResource
    {
        private readonly ChannelAnalystBinding _mirrorBinding;

        public MirrorChannelResource(Guid channelId) :
            base(
                channelId,
                Guid.Parse("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"))
        {
            // This id is the same literal that PrimaryChannelResource passes to its base, so a Put
            // here also calls SaveAnalystState through a binding with that id. The enabled state
            // is applied only through the base binding.
            _mirrorBinding = new ChannelAnalystBinding(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
        }

        public override object Put(CommonConfig cfg, string body)
        {
            if (string.IsNullOrEmpty(body))
            {
                throw new RestParsingException("Body is empty");
            }

            var channel = GetChannel(cfg);
            GetChannelOperations().ApplyEnabledState(channel, body);
            GetChannelOperations().SaveAnalystState(cfg, channel, body);
            _mirrorBinding.SaveAnalystState(cfg, channel, body);
            return string.Empty;
        }
    }
}
