using System;
using System.IO;
using System.Linq;
using SmokeFireDetectorLogic;
using SmokeFirePlugins;
using Tests.FaceDetector;
using Xunit;

namespace Tests.SmokeFireDetectorLogic
{
    public class SmokeFireDetectorLogicTests
    {
        [Fact]
        public void LoadedPluginRegistersTheEventsTheDetectorRaisesAndKeepsItsHostServices()
        {
            var registry = FaceDetectorTests.LoadPlugins("012_SmokeFireDetectorLogic");

            Assert.Equal("SmokeFireDetector.Common", registry.Plugins[new Guid("F41B3543-2738-4D8B-9FCE-E2399A7E9220")].Name);
            Assert.Equal(new[] { "SmokeAlarmEvent", "SmokeFireVisualisationEvent", "FireAlarmEvent", "FireDebugEvent", "ModuleNotInstalledEvent" }, registry.EventTypes.Select(t => t.Name));
            Assert.Equal("SmokeFireDetector", PluginContext.GetPluginStorage().Name);
            Assert.NotNull(PluginContext.GetPluginSettings());
        }

        [Fact]
        public void AlarmsKeepTheirRectAndDescribeThemselvesInTheLanguage()
        {
            var fire = new FireAlarmEvent(new System.Windows.Rect(0.1, 0.2, 0.3, 0.4));
            var smoke = new SmokeAlarmEvent(new System.Windows.Rect(0.5, 0.5, 0.2, 0.2));

            Assert.Equal(0.4, fire.Height, 6);
            Assert.Equal("Fire detected", fire.GetDescription(null).GetCombinedText());
            Assert.Equal("Smoke detected", smoke.GetDescription(null).GetCombinedText());
        }

        [Fact]
        public void DefaultSettingsDetectBothByColourAndDebugModeFollowsTheFlagFile()
        {
            var settings = SmokeFireDetectorSettings.GetDefaultSettings();
            Assert.True(settings.DetectSmoke && settings.DetectFire);
            Assert.Equal(FireLogicType.FireLogicYastr, settings.FireLogicType);

            var dump = Path.Combine(Path.GetTempPath(), "firedebug-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText("FIREDEBUG", dump + Environment.NewLine);
            // the flag is read once a process; another analyst may have read it first in this test run
            var cache = typeof(DebugModeProvider).GetField("_debugSettings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            cache.SetValue(null, null);
            try
            {
                var debug = DebugModeProvider.ReadDebugSettings();
                Assert.True(debug.Item1);
                Assert.Equal(dump, debug.Item2);
                Assert.True(Directory.Exists(dump));
            }
            finally
            {
                File.Delete("FIREDEBUG");
                cache.SetValue(null, null);
            }
        }
    }
}
