/*
 * Serializable reasons a request was refused, with None as the default zero value.
 */
using System;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    public enum ErrorReason
    {
        None,
        HttpDenied,
        ClientConnectionLimitReachedError,
        UserBlocked,
        AccessForbidden
    }
}
