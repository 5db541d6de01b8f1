/*
 * Client command DTO that carries one PluginCommand under the JSON key "pluginCommand", next to
 * whatever fields BaseClientCommand supplies.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Gardalor.RealTimeFrameProviding;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class ExecutePluginCommandCommand : BaseClientCommand
    {
        [JsonProperty(PropertyName = "pluginCommand")]
        public PluginCommand PluginCommand { get; set; }
    }
}
