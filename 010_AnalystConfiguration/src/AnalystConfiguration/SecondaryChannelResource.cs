/*
 * Gives the shared channel Get and Put behaviour its own fixed analyst id and adds nothing else.
 */
using System;

namespace AnalystConfiguration
{
    internal class SecondaryChannelResource : ChannelResource
    {
        public SecondaryChannelResource(Guid channelId) :
            base(
                channelId,
                Guid.Parse("35FC4843-AE5F-4954-8C38-B899224ED576"))
        {
        }
    }
}
