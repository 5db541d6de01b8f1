using System;
using System.Collections.Generic;
using System.IO;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>
    /// The request layer's view of the running server (IServerCore) over what the host registers: its
    /// core (AppServices.IServerControl: id, state, settings, channels, archive, events). What the host
    /// does not track (SMART, replication, problem texts) reads as none.
    /// </summary>
    public class HostServerCore : IServerCore
    {
        private readonly AppServices.IServerControl host;
        private static readonly DateTime startTime = System.Diagnostics.Process.GetCurrentProcess().StartTime.ToUniversalTime();

        public HostServerCore(AppServices.IServerControl host)
        {
            this.host = host;
        }

        /// <summary>The running host's core, or null while no host with a server core runs.</summary>
        public static IServerCore TryCreate()
        {
            var services = AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider();
            if (services == null || !services.IsRegistered(typeof(AppServices.IServerCore)))
                return null;
            var control = services.GetService<AppServices.IServerCore>() as AppServices.IServerControl;
            return control == null ? null : new HostServerCore(control);
        }

        public RealTimeCameraChannel GetRealTimeCamera(Guid channelId) => host.GetRealTimeChannel(channelId);
        public bool HasRealTimeCamera(Guid channelId) => host.GetRealTimeChannel(channelId) != null;

        /// <summary>The archive engine the host opened (its archive's Manager), null before it is open.</summary>
        public ArchiveManager GetArchiveService()
        {
            var archive = host.GetArchive();
            return archive?.GetType().GetProperty("Manager")?.GetValue(archive) as ArchiveManager;
        }

        public Guid GetServerId() => host.ServerId;
        public ServerStates GetServerState() => host.ServerState;
        public ServerSettings GetServerSettings() => host.ServerSettings;
        public object GetMulticastServer() => host.MulticastServer;
        public void PublishCoreEvent(CoreEvent coreEvent) => host.GenerateEvent(coreEvent);
        public DateTime GetCurrentTime() => DateTime.UtcNow;
        public DateTime GetWorkingTime() => startTime;
        public string GetStateDescription() => host.ServerState.ToString();
        public string GetServerProblem() => null;
        public string GetIncorrectConfigProblem() => null;
        public string GetArchiveProblemsDescription() => null;
        public SubSystemStates GetSubSystemStates() => new SubSystemStates();
        public List<string> GetSmartState() => new List<string>();
        public ServerSettings GetLastConfigCopy() => host.ServerSettings;
        public bool IsReplicationMode() => false;
        public bool IsEnableManualReplication() => false;
        public void SetManualReplication(bool enabled) => throw new NotSupportedException("This server does not replicate.");
        public Gardalor.ClientServer.ReplicationInfo CreateReplicationInfo() => new Gardalor.ClientServer.ReplicationInfo { ServerId = host.ServerId };
        public bool CheckIfApplyingConfig() => false;
        public void StopServer() => throw new NotSupportedException("The server is stopped by its service host.");
        public void RestartServer() => throw new NotSupportedException("The server is restarted by its service host.");
        public void UnblockServer() => throw new NotSupportedException("The server has no watchdog block here.");
        public ServerInfoEx GetEditionInfo() => new ServerInfoEx { BrirarelEdition = host.ServerSettings?.BrirarelEdition.ToString() };

        /// <summary>
        /// The server's HTTP address on the host: the request port the network server took (first number of
        /// Config/netports, where the HTTP processors answer), else the server port.
        /// </summary>
        public string ToBaseUri(string hostName)
        {
            int port = host.ServerPorts?.GetPort() ?? 8080;
            var ports = ReadNetPorts();
            if (ports.Length > 0)
                int.TryParse(ports[0], out port);
            return "http://" + hostName + ":" + port;
        }

        /// <summary>The numbers of Config/netports (request port, web API port) the network server took; none before it wrote them.</summary>
        internal static string[] ReadNetPorts()
        {
            var portsFile = Path.Combine(AppServices.ServerPaths.GetConfigDirectory(), "netports");
            return File.Exists(portsFile) ? File.ReadAllText(portsFile).Split(' ') : new string[0];
        }
    }
}
