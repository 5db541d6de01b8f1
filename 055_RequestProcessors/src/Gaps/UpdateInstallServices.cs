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
    }

    public static class ProcessProviderExtensions
    {
        public static Process[] IMp5UNlRRMC(this ProcessProvider processes, ProcessNameFilter filter) => processes.GetProcesses(new ProcessQuery(filter.ProcessName));
        public static Process qQ75HvoIHVJ(this ProcessProvider processes, ProcessStartInfo startInfo) => Process.Start(startInfo);
    }
}
