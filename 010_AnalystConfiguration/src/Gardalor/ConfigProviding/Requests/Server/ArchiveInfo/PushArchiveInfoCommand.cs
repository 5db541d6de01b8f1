using Gardalor.Archiving;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class PushArchiveInfoCommand : Gardalor.ClientServer.CommandRequest
    {
        public Guid ServerId { get; set; }
        public ArchiveServerInfo ArchiveServerInfo { get; set; }
    }
}
