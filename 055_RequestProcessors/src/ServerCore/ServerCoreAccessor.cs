using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using RequestProcessors;

namespace ServerCore
{
    /// <summary>
    /// What the request layer needs of the running server core (cameras, archive, state, settings).
    /// The host implements it and hands it to ServerCoreAccessor.SetCore at start.
    /// </summary>
    public interface IServerCore
    {
        RealTimeCameraChannel GetRealTimeCamera(Guid channelId);
        bool HasRealTimeCamera(Guid channelId);
        ArchiveManager GetArchiveService();
        Guid GetServerId();
        ServerStates GetServerState();
        ServerSettings GetServerSettings();
        object GetMulticastServer();
        void PublishCoreEvent(CoreEvent coreEvent);
        DateTime GetCurrentTime();
        DateTime GetWorkingTime();
        string GetStateDescription();
        string GetServerProblem();
        string GetIncorrectConfigProblem();
        string GetArchiveProblemsDescription();
        SubSystemStates GetSubSystemStates();
        List<string> GetSmartState();
        ServerSettings GetLastConfigCopy();
        bool IsReplicationMode();
        bool IsEnableManualReplication();
        void SetManualReplication(bool enabled);
        Gardalor.ClientServer.ReplicationInfo CreateReplicationInfo();
        bool CheckIfApplyingConfig();
        void StopServer();
        void RestartServer();
        /// <summary>Leaves the watchdog (blocked) state and restarts the server's work.</summary>
        void UnblockServer();
        ServerInfoEx GetEditionInfo();
        /// <summary>The server's base URL on the given host (scheme, host and HTTP port).</summary>
        string ToBaseUri(string host);
    }

    /// <summary>
    /// Static access to the running server core for the request processors.
    /// </summary>
    public static class ServerCoreAccessor
    {
        private static IServerCore core;

        public static void SetCore(IServerCore serverCore) => core = serverCore;

        /// <summary>The core set at start, else the running host's (HostServerCore over its services).</summary>
        public static IServerCore GetInstance() => core ?? (core = HostServerCore.TryCreate()) ?? throw new InvalidOperationException("The server core has not started.");

        public static RealTimeCameraChannel GetRealTimeCamera(Guid channelId) => GetInstance().GetRealTimeCamera(channelId);
        public static bool HasRealTimeCamera(Guid channelId) => GetInstance().HasRealTimeCamera(channelId);
        public static ArchiveManager GetArchiveService() => GetInstance().GetArchiveService();
        public static Guid GetServerId() => GetInstance().GetServerId();
        public static ServerStates GetServerState() => GetInstance().GetServerState();
        public static ServerSettings GetServerSettings() => GetInstance().GetServerSettings();
        public static object GetMulticastServer() => GetInstance().GetMulticastServer();
        public static void PublishCoreEvent(CoreEvent coreEvent) => GetInstance().PublishCoreEvent(coreEvent);
        public static DateTime GetCurrentTime() => core?.GetCurrentTime() ?? DateTime.UtcNow;
        public static DateTime GetWorkingTime() => GetInstance().GetWorkingTime();
        public static string GetStateDescription() => GetInstance().GetStateDescription();
        public static string GetServerProblem() => GetInstance().GetServerProblem();
        public static string GetIncorrectConfigProblem() => GetInstance().GetIncorrectConfigProblem();
        public static string GetArchiveProblemsDescription() => GetInstance().GetArchiveProblemsDescription();
        public static SubSystemStates GetSubSystemStates() => GetInstance().GetSubSystemStates();
        public static List<string> GetSmartState() => GetInstance().GetSmartState();
        public static ServerSettings GetLastConfigCopy() => GetInstance().GetLastConfigCopy();
        public static bool IsReplicationMode() => GetInstance().IsReplicationMode();
        public static bool IsEnableManualReplication() => GetInstance().IsEnableManualReplication();
        public static void SetManualReplication(bool enabled) => GetInstance().SetManualReplication(enabled);
        public static Gardalor.ClientServer.ReplicationInfo CreateReplicationInfo() => GetInstance().CreateReplicationInfo();
        public static bool CheckIfApplyingConfig() => GetInstance().CheckIfApplyingConfig();
        public static void UnblockServer() => GetInstance().UnblockServer();
        public static ServerInfoEx GetEditionInfo() => GetInstance().GetEditionInfo();
    }
}
