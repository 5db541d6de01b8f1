using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using Gardalor.ClientServer.Rtsp.Responses;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public class ServerSettings
    {
        public bool GatewaySettings { get; set; }
        public bool IsDortevikIntegrationEnabled { get; set; }
        public MacroscopEditionCapabilities.ServerEdition MacroscopEdition { get; set; }
        public bool IsServerRunNotAsSystem { get; set; }
        public int ServerPort { get; set; }
        public bool archiveDrivesList { get; set; }
        public Guid VersionId { get; set; }
        public bool networkDrives { get; set; }
        public bool SslCertificate { get; set; }
    }
}
