using System.IO;

namespace PluginContracts
{
    /// <summary>
    /// Software folders (installed modules such as the "SafetyGear" networks) under the folder the server runs from.
    /// </summary>
    internal static class SoftwarePathExtensions
    {
        public static string GetSoftwarePath(this PluginHostEnvironment environment, string name)
        {
            return Path.Combine(environment.BaseDirectory, name);
        }
    }
}
