namespace Gardalor
{
    /// <summary>The debug settings of the services beside the server.</summary>
    public partial class DebugParams
    {
        public DebugServicesParams DebugServicesParams { get; set; } = new DebugServicesParams();
    }

    public class DebugServicesParams
    {
        /// <summary>The port of the archive-episodes agent on this machine (the agent's own HostingPort, 5077).</summary>
        public int ArchiveEpisodesAgentPort { get; set; } = 5077;
    }
}
