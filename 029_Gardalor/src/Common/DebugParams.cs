namespace Gardalor
{
    /// <summary>
    /// Settings that override the program's defaults, for debugging and for test set-ups (one
    /// instance, set by the host from its settings).
    /// </summary>
    public partial class DebugParams
    {
        public static DebugParams Instance { get; set; } = new DebugParams();

        public DebugServerParams DebugServerParams { get; set; } = new DebugServerParams();
    }

    public partial class DebugServerParams
    {
        /// <summary>The directory server to use instead of the user's domain; null: the domain.</summary>
        public DebugActiveDirectoryParams ActiveDirectoryParams { get; set; }

        public bool DisablePerformanceCounters { get; set; }
    }

    /// <summary>Directory server address (host, port) and search base that replace the domain's.</summary>
    public class DebugActiveDirectoryParams
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string DomainDistinguishedName { get; set; }
    }
}
