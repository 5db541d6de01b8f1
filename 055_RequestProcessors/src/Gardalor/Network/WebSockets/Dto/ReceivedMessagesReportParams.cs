/*
 * Parameters of the received-messages report: one int count in whole kilobytes, mapped to
 * "kilobytesReceived".
 */
using System;
using Gardalor.BaseSource;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class ReceivedMessagesReportParams
    {
        [JsonProperty(PropertyName = "kilobytesReceived")]
        public int KilobytesReceived { get; set; }
    }
}
