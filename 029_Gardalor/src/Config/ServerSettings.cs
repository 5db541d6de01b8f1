using System;
using System.Collections.Generic;
using ServerCore;

namespace Gardalor.Config
{
    /// <summary>The server's own settings (ports, drives, gateway, RTSP server, certificate, edition).</summary>
    [Serializable]
    public partial class ServerSettings
    {
        public bool IsClientAutoUpdateEnabled { get; set; }
        public GatewaySettings GatewaySettings { get; set; }
        public bool IsDortevikIntegrationEnabled { get; set; }
        public MacroscopEditionCapabilities.ServerEdition MacroscopEdition { get; set; }
        public bool IsServerRunNotAsSystem { get; set; }
        public int ServerPort { get; set; }
        public Guid VersionId { get; set; }
        public List<NetworkDriveSettings> networkDrives { get; set; } = new List<NetworkDriveSettings>();
        public SslCertificate SslCertificate { get; set; }
        public RtspServerSettings RtspServerSettings { get; set; } = new RtspServerSettings();
        public BrirarelEditions BrirarelEdition { get; set; }

        /// <summary>Whether the server pushes its channels to a push server (unset: not configured).</summary>
        public bool? PushAgentEnabled { get; set; }
        public string PushServerAddress { get; set; }
        public string PushServerLogin { get; set; }
        public string PushServerPassword { get; set; }

        /// <summary>Whether the server may stream by multicast (unset: not configured), and over which network interface.</summary>
        public bool? MulticastAllowed { get; set; }
        public string MulticastInterfaceMacAddress { get; set; }
        /// <summary>The UDP port the channels' main streams are multicast to (0: none).</summary>
        public int MulticastPort { get; set; }

        /// <summary>The hardware watchdog board: whether it is used, minutes before it starts watching, its serial port.</summary>
        public bool IsWatchdogEnabled { get; set; }
        public int WatchdogStartIntervalMin { get; set; }
        public string WatchdogSerialPortName { get; set; }

        /// <summary>
        /// The settings of a new server: HTTP on 8080, RTSP on 554, gateway and proxy allowed, no drives yet.
        /// The processor count is kept for the analytics load limits the settings carry.
        /// </summary>
        public static ServerSettings GetDefaultServerSettings(int processorCount)
        {
            return new ServerSettings
            {
                ServerPort = 8080,
                VersionId = Guid.NewGuid(),
                GatewaySettings = new GatewaySettings(),
                RtspServerSettings = new RtspServerSettings { Port = 554 },
                ProcessorCount = processorCount
            };
        }

        public int ProcessorCount { get; set; }
    }
}

namespace ServerCore
{
    /// <summary>The server's RTSP server: its port, whether it runs, and whether it also serves MJPEG.</summary>
    [Serializable]
    public class RtspServerSettings
    {
        public int Port { get; set; } = 554;
        public bool IsEnabled { get; set; }
        public bool IsMjpegEnabled { get; set; }
    }

    /// <summary>Whether clients may reach cameras through this server's gateway or proxy, and the gateway's port, CPU limit, frame rate limit and the picture sizes it offers.</summary>
    [Serializable]
    public partial class GatewaySettings
    {
        public bool ForbidGateway { get; set; }
        public bool ForbidProxy { get; set; }
        public int Port { get; set; }
        public int? CpuUsageLimit { get; set; }
        public int FpsLimit { get; set; }
        public bool UsePFrames { get; set; }
        public Gardalor.ClientServer.GatewayResolution HighResolution { get; set; } = new Gardalor.ClientServer.GatewayResolution { Type = Gardalor.ResolutionTypes.UseSettings };
        public Gardalor.ClientServer.GatewayResolution MiddleResolution { get; set; } = new Gardalor.ClientServer.GatewayResolution { Type = Gardalor.ResolutionTypes.Middle };
        public Gardalor.ClientServer.GatewayResolution LowResolution { get; set; } = new Gardalor.ClientServer.GatewayResolution { Type = Gardalor.ResolutionTypes.Low };
    }
}
