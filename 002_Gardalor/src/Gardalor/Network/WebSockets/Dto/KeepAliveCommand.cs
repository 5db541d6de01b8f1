/*
 * Client command type that adds nothing to BaseClientCommand.
 */
using AgentCore;
using ArchiveEpisodesAgent.WebSockets;
using System;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable, TrustedSerializable]
    class KeepAliveCommand : BaseClientCommand
    {
    }
}
