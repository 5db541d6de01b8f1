using System;

namespace PluginContracts
{
    /// <summary>
    /// The host's environment as a plug-in sees it (taken with host.GetEnvironment()): the folder the server runs from.
    /// </summary>
    public class PluginHostEnvironment
    {
        public PluginHostEnvironment(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
        }

        public string BaseDirectory { get; }
    }
}
