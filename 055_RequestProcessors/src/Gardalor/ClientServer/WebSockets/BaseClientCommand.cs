using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using Newtonsoft.Json;

namespace Gardalor.ClientServer.WebSockets
{
    /// <summary>
    /// Base of every WebSocket command a client sends (JSON text message).
    /// </summary>
    [Serializable]
    public class BaseClientCommand
    {
        [JsonProperty("requestId")]
        public Guid RequestId { get; set; }

        [JsonProperty("commandType")]
        public CommandType CommandType { get; set; }
    }

    [Serializable]
    public class SuccessParams
    {
    }
}
