/*
 * Serializable result of the config description request, carrying the config id, the current
 * server id and the server version.
 */
using System;
using Logging;

namespace Gardalor.ClientServer.Rest.Config.JsonObjects
{
    [Serializable]
    [ClientData]
    public class RestConfigDescription
    {
        public Guid ConfigId { get; set; }

        public Guid CurrentServerId { get; set; }

        public string CurrentServerVersion { get; set; }
    }
}
