using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public class ServerSettings
    {
        public List<ArchiveDriveSettings> archiveDrivesList { get; set; } = new List<ArchiveDriveSettings>();
        public bool IsClientAutoUpdateEnabled { get; set; }
        public GatewaySettings GatewaySettings { get; set; }
        public bool IsDortevikIntegrationEnabled { get; set; }
        public MacroscopEditionCapabilities.ServerEdition MacroscopEdition { get; set; }
        public bool IsServerRunNotAsSystem { get; set; }
        public int ServerPort { get; set; }
        public Guid VersionId { get; set; }
        public List<NetworkDriveSettings> networkDrives { get; set; } = new List<NetworkDriveSettings>();
        public SslCertificate SslCertificate { get; set; }
    }
}

namespace ServerCore
{
    /// <summary>Whether clients may reach cameras through this server's gateway or proxy.</summary>
    [Serializable]
    public class GatewaySettings
    {
        public bool ForbidGateway { get; set; }
        public bool ForbidProxy { get; set; }
    }
}
