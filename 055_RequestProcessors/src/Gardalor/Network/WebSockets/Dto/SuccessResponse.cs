/*
 * Response wrapper that nests SuccessParams under the JSON key "success" and declares no
 * constructor of its own.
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
    internal class SuccessResponse
    {
        [JsonProperty(PropertyName = "success")] 
        public SuccessParams SuccessParams
        {
            get;
            set;
        }
    }
}
