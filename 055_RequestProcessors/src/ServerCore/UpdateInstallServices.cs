using System;
using System.Diagnostics;
using AppServices;

namespace ServerCore
{
    /// <summary>The platform services the server update install uses: its settings, the package unpacker, the processes.</summary>
    public partial class RequestContext
    {
        public UpdateSettings UlK521WOfso() => new UpdateSettings();
        public PackageArchiver LgI5pTmwagC() => new PackageArchiver();
        /// <summary>The server's processes (029 ProcessProvider of the host's platform services).</summary>
        public ProcessProvider A4i5plhEEdr() => ServiceHostFactory.GetServices().GetProcessProvider();
    }

    /// <summary>Unpacks an update package (zip).</summary>
    public class PackageArchiver
    {
        public void MPU5px54NSL(string archivePath, string folder) => System.IO.Compression.ZipFile.ExtractToDirectory(archivePath, folder);
        /// <summary>Packs a folder into a zip file (the server's logs for GetLogs).</summary>
        public void u9U5p9tEhxj(string folder, string archivePath) => System.IO.Compression.ZipFile.CreateFromDirectory(folder, archivePath);
    }

    /// <summary>The schema version of a settings type the configurator must send at least: this build keeps none (0).</summary>
    public static class qstTPUXPEFDLdKSOTlX
    {
        public static int kafXlG2eOg(Type type) => 0;
    }

    public static class ProcessProviderExtensions
    {
        public static Process[] IMp5UNlRRMC(this ProcessProvider processes, ProcessNameFilter filter) => processes.GetProcesses(new ProcessQuery(filter.ProcessName));
        public static Process qQ75HvoIHVJ(this ProcessProvider processes, ProcessStartInfo startInfo) => Process.Start(startInfo);
    }
}
