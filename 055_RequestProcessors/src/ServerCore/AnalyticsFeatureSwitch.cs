using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.IO;

namespace ServerCore
{
    /// <summary>
    /// The server installation and its switches: program folders, product name, and the modes the
    /// host sets at start from its settings and licence (all off until then).
    /// </summary>
    public static class AnalyticsFeatureSwitch
    {
        /// <summary>The folder the server program runs from.</summary>
        public static string ProgramDirectory { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        public static string ProductName { get; set; } = "Gardalor";

        /// <summary>Cloud (remote) analytics mode: the server was started with -cloud (the host's ServiceContext.IsCloudMode()).</summary>
        public static bool CloudAnalyticsEnabled { get; set; } = new ServiceHosting.StartupArguments(Environment.GetCommandLineArgs(), true).HasSwitch("cloud");
        /// <summary>The server works as an active recording server.</summary>
        public static bool Active { get; set; }
        /// <summary>The licence allows analytics plug-ins (set from the licence check only).</summary>
        public static bool AnalyticsLicensed { get; set; }
        public static bool AuthorizationDisabled { get; set; }
        public static bool TemporalArchive { get; set; }
        public static bool VscCloudPlugin { get; set; }
        /// <summary>Remote analytics starts run one at a time through a queue.</summary>
        public static bool QueuedAnalyticsStart { get; set; }

        public static string GetBaseDirectory() => ProgramDirectory;
        public static string GetRootDirectory() => ProgramDirectory;
        public static string GetProgramExecutablePath() => Path.Combine(ProgramDirectory, ProductName + ".exe");
        public static string GetProductName() => ProductName;

        public static bool IsEnabled() => CloudAnalyticsEnabled;
        public static bool IsActive() => Active;
        public static bool CheckLicense() => AnalyticsLicensed;
        public static bool IsAuthorizationDisabled() => AuthorizationDisabled;
        public static bool IsTemporalArchive() => TemporalArchive;
        public static bool HasVscCloudPlugin() => VscCloudPlugin;
        public static bool IsQueuedAnalyticsStart() => QueuedAnalyticsStart;
    }

    /// <summary>Protocol constants and the length header of a piece sent in parts.</summary>
    public static class NetworkAddressHelper
    {
        public const bool Chunked = true;
        public const int DefaultSslPort = 443;
        public const string ApiVersionField = "ApiVersion";
        public const string ProductVersionField = "ProductVersion";
        public const string PlatformField = "Platform";
        public const int ArchiveMediaType = 1;
        public const int MtsQuery = 1;
        /// <summary>The address a search started by the server itself is made from.</summary>
        public const string LocalAddress = "127.0.0.1";

        /// <summary>How a client's address is shown: its host name with the IP, or the IP alone.</summary>
        public static string BuildDisplayAddress(string ipAddress, string hostName) =>
            string.IsNullOrEmpty(hostName) || hostName == ipAddress ? ipAddress : hostName + " (" + ipAddress + ")";

        /// <summary>The 4-byte little-endian length that precedes a piece of a large result.</summary>
        public static byte[] GetLengthHeader(int count) => BitConverter.GetBytes(count);
    }
}
