/*
 * Client command whose report parameters sit under the JSON key "parameters", the same key the
 * other commands here use for their own parameter types.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer.WebSockets;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class ReceivedMessagesReportCommand : BaseClientCommand
    {
        [JsonProperty(PropertyName = "parameters")]
        public ReceivedMessagesReportParams ReceivedMessagesReportParams { get; set; }
    }
}
