using System;
using System.Diagnostics;
using AppServices;

namespace ServerCore
{
    /// <summary>The platform services the server update install uses: its settings, the package unpacker, the processes.</summary>
    public partial class RequestContext
    {
        public UpdateSettings CreateUpdateSettings() => new UpdateSettings();
        public PackageArchiver CreatePackageArchiver() => new PackageArchiver();
        /// <summary>The server's processes (029 ProcessProvider of the host's platform services).</summary>
        public ProcessProvider GetProcessProvider() => ServiceHostFactory.GetServices().GetProcessProvider();
    }

    /// <summary>Unpacks an update package (zip).</summary>
    public class PackageArchiver
    {
        public void ExtractPackage(string archivePath, string folder) => System.IO.Compression.ZipFile.ExtractToDirectory(archivePath, folder);
        /// <summary>Packs a folder into a zip file (the server's logs for GetLogs).</summary>
        public void PackFolder(string folder, string archivePath) => System.IO.Compression.ZipFile.CreateFromDirectory(folder, archivePath);
    }

    /// <summary>The schema version of a settings type the configurator must send at least: this build keeps none (0).</summary>
    public static class SettingsSchemaVersions
    {
        public static int GetSchemaVersion(Type type) => 0;
    }

    public static class ProcessProviderExtensions
    {
        public static Process[] GetProcessesByName(this ProcessProvider processes, ProcessNameFilter filter) => processes.GetProcesses(new ProcessQuery(filter.ProcessName));
        public static Process StartProcess(this ProcessProvider processes, ProcessStartInfo startInfo) => Process.Start(startInfo);
    }
}
