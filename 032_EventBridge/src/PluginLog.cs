using PluginContracts;

namespace EventBridge
{
    /// <summary>
    /// The event processor's log: the BioStar plug-in's named log.
    /// </summary>
    internal static class PluginLog
    {
        private static readonly PluginNamedLog Log = new PluginNamedLog("Torvinix.Biostar2");

        public static PluginNamedLog GetLog() => Log;
    }
}
