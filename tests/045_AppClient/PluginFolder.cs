using System;
using System.Collections.Generic;
using System.IO;
using App.Client.PluginLoading;
using Gardalor.PluginHosting;

namespace Tests.PluginLoading
{
    /// <summary>
    /// A plug-ins folder holding the built plug-ins, loaded as the server loads it.
    /// </summary>
    internal static class PluginFolder
    {
        private static readonly string[] Plugins = { "035_AutoZoom", "003_AutoZoomPlugins", "042_MotionBlur", "044_MotionBlurPlugin" };

        public static string Create()
        {
            var dir = Path.Combine(Path.GetTempPath(), "gardalor-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var plugin in Plugins)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, plugin + ".dll"), Path.Combine(dir, plugin + ".dll"));
            return dir;
        }

        public static PluginRegistry Load(List<string> log = null)
        {
            var registry = new PluginRegistry(new PluginLocalization());
            new PluginLoader(registry, m => log?.Add(m)).LoadFolder(PluginLoader.GetPluginsFolder(Create()));
            return registry;
        }
    }
}
