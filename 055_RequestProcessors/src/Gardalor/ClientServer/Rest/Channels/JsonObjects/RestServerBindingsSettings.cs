/*
 * Lists the servers a channel is bound to, copied from its ChannelBindings by
 * ChannelDescriptionBuilder.BuildServerBindings.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    [Serializable, ClientData]
    public class RestServerBindingsSettings
    {
        public Guid? OwnerServerId;

        public Guid? ReservedServerId;

        public Guid? ReplicationServerId;

        public Guid? VideoAnalyticsServerId;
    }
}
