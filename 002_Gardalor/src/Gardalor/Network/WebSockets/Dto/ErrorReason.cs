/*
 * Reasons a WebSocket connection may be refused; None, zero, means no error.
 */
using System;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    public enum ErrorReason
    {
        None = 0,
        HttpDenied = 1,
        ClientConnectionLimitReachedError = 2,
        UserBlocked = 3,
        AccessForbidden = 4,
    }
}
