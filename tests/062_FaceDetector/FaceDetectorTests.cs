using System;
using System.IO;
using System.Linq;
using App.Client.PluginLoading;
using FaceDetector.Common;
using FaceDetectorPlugins;
using Gardalor.PluginHosting;
using Tests.PluginLoading;
using Xunit;

namespace Tests.FaceDetector
{
    public class FaceDetectorTests
    {
        /// <summary>
        /// A plug-ins folder holding the given built plug-ins, loaded through the server's loader.
        /// </summary>
        internal static PluginRegistry LoadPlugins(params string[] plugins)
        {
            return PluginFolder.Load(null, plugins);
        }

        [Fact]
        public void LoadedPluginRegistersTheFaceEventAndKeepsItsHost()
        {
            var registry = LoadPlugins("062_FaceDetector");

            var plugin = registry.Plugins[new Guid("A8961185-C0D5-4C74-BCF3-0596E4F3DAEF")];
            Assert.Equal("Face detector", plugin.Name);
            Assert.Equal("Example Vision, LLC", plugin.Manufacturer);
            Assert.Equal(new[] { typeof(global::Gardalor.RealTimeFrameProviding.FaceDetectedEvent) }, registry.EventTypes);
            Assert.Same(registry, HostContext.GetHost());
        }

        [Fact]
        public void SettingsComeFromTheModeTheLegacyChannelValueOrTheDefault()
        {
            Assert.Equal(FdModes.Basic, FaceDetectorSettings.GetDefaultSettings().Mode);
            var copy = new FaceDetectorSettings(new FaceDetectorSettings(FdModes.OptimizedSuperQuality));
            Assert.Equal(FdModes.OptimizedSuperQuality, copy.Mode);
            Assert.Throws<NullReferenceException>(() => new FaceDetectorSettings((FaceDetectorSettings)null));
        }
    }
}
