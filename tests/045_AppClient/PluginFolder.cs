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
        private static readonly string[] FirstPlugins = { "035_AutoZoom", "003_AutoZoomPlugins", "042_MotionBlur", "044_MotionBlurPlugin" };

        /// <summary>
        /// The folder holds the named plug-ins, or the first four when none are named.
        /// </summary>
        public static string Create(params string[] plugins)
        {
            if (plugins.Length == 0)
                plugins = FirstPlugins;
            var dir = Path.Combine(Path.GetTempPath(), "gardalor-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var plugin in plugins)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, plugin + ".dll"), Path.Combine(dir, plugin + ".dll"));
            return dir;
        }

        public static PluginRegistry Load(List<string> log = null, params string[] plugins)
        {
            var registry = new PluginRegistry(new PluginLocalization());
            new PluginLoader(registry, m => log?.Add(m)).LoadFolder(PluginLoader.GetPluginsFolder(Create(plugins)));
            return registry;
        }
    }
}
