/*
 * Describes one external network port: its default value, its set value, and whether it is defined
 * externally.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    [Serializable, ClientData]
    public class RestExternalNetworkPortInfo
    {
        public int DefaultPortValue;

        public int PortValue;

        public bool IsExternallyDefined;
    }
}
