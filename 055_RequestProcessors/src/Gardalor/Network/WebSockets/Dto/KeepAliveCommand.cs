/*
 * Keep-alive command that adds no members and carries only what BaseClientCommand defines.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer.WebSockets;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class KeepAliveCommand : BaseClientCommand
    {
    }
}
