/*
 * Numeric code and message pair serialized as a simple status response body.
 */
using System;
using Logging;

namespace Gardalor.ClientServer.RawProcessors.ExternalCommands
{
    [Serializable]
    [ClientData]
    public class Response
    {
        public int Code { get; set; }

        public string Message { get; set; }
    }
}
