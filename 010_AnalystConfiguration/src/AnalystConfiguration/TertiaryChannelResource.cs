/*
 * Ties the shared channel Get and Put behaviour to one fixed analyst id, with no overrides.
 */
using System;

namespace AnalystConfiguration
{
    internal class TertiaryChannelResource : ChannelResource
    {
        public TertiaryChannelResource(Guid channelId) :
            base(
                channelId,
                Guid.Parse("B102C212-4E53-3BA0-83A3-E761274BCBA9"))
        {
        }
    }
}
