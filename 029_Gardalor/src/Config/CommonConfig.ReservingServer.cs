using System;

namespace Gardalor.Config
{
    public partial class CommonConfig
    {
        /// <summary>The server that reserves the channel (its bindings' reserving server); null when none.</summary>
        public SecServer GetReservingServerByChannel(Guid channelId)
        {
            var bindings = TryGetBindings(channelId);
            return bindings == null ? null : GetServerOrNull(bindings.ReservedServerId);
        }
    }
}
