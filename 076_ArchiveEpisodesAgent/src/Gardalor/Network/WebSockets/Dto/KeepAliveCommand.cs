using System;
using ArchiveEpisodesAgent.WebSockets;

namespace Gardalor.Network.WebSockets.Dto
{
    /// <summary>
    /// Выполняет keep-alive
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    class KeepAliveCommand : BaseClientCommand
    {
        /// <inheritdoc />
        public KeepAliveCommand()
        {
        }
    }
}
