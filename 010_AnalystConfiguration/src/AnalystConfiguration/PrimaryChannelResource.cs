/*
 * Binds the shared channel Get and Put behaviour to one fixed analyst id and changes nothing else.
 */
using System;

namespace AnalystConfiguration
{
    internal class PrimaryChannelResource : ChannelResource
    {
        public PrimaryChannelResource(Guid channelId) :
            base(
                channelId,
                Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"))
        {
        }
    }
}
