using System.IO;

namespace ServerCore
{
    /// <summary>Where the server keeps its configuration files, licence and logs (under the host's data folder).</summary>
    public static class AppPaths
    {
        public static string GetConfigDirectory() => Path.Combine(AppServices.ServerPaths.DataDirectory, "Config");
        public static string GetConfigPath() => Path.Combine(GetConfigDirectory(), "ServerConfig.xml");
        public static string GetServerSettingsPath() => Path.Combine(GetConfigDirectory(), "ServerSettings.xml");
        public static string GetArchiveConfigPath() => Path.Combine(GetConfigDirectory(), "ArchiveConfig.xml");
        public static string GetActionConfigPath() => Path.Combine(GetConfigDirectory(), "ActionConfig.xml");
        public static string GetServerIdPath() => Path.Combine(GetConfigDirectory(), "ServerId");
        public static string GetLicenceFilePath() => Path.Combine(AppServices.ServerPaths.DataDirectory, "Licence.lic");
        /// <summary>The server's log folder.</summary>
        public static string GetLogDirectory() => AppServices.ServerPaths.GetLogDirectory();
    }
}
