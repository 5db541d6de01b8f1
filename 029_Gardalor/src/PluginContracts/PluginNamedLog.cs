namespace PluginContracts
{
    /// <summary>
    /// A plug-in's named log, handed out by the host's log factory (host.GetLogFactory().GetLog(name)).
    /// </summary>
    public class PluginNamedLog
    {
        public PluginNamedLog(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
