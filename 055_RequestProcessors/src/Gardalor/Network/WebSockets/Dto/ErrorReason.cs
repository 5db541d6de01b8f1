/*
 * Reasons a WebSocket client can be refused, with None as zero for no error.
 */
using System;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    public enum ErrorReason
    {
        None = 0,
        HttpDenied = 1,
        ClientConnectionLimitReachedError = 2,
        UserBlocked = 3,
        AccessForbidden = 4
    }
}
