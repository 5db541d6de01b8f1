/*
 * A client command whose authorization parameters arrive under the JSON key parameters, in
 * addition to the fields BaseClientCommand supplies.
 */
using System;
using Gardalor.ClientServer.WebSockets;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [ClientData]
    [Serializable]
    class AuthorizeCommand :BaseClientCommand
    {
        [Newtonsoft.Json.JsonProperty("parameters")]
        public AuthorizeParameters AuthorizeCommandParameters { get; set; }
    }
}
