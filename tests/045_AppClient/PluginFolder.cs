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
        /// The folder holds the named plug-ins, or the first four when none are named; a native library
        /// a plug-in calls is named with its extension (libX.so) and goes beside it.
        /// </summary>
        public static string Create(params string[] plugins)
        {
            if (plugins.Length == 0)
                plugins = FirstPlugins;
            var dir = Path.Combine(Path.GetTempPath(), "gardalor-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var plugin in plugins)
            {
                var file = plugin.EndsWith(".so") ? plugin : plugin + ".dll";
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file));
            }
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
