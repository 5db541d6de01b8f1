using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Client.PluginLoading;
using AutoVprPlugin.Countries;
using AutoVPRSPlugin;
using CommonTools.DataQueue;
using Gardalor.PluginHosting;
using Gardalor.RealTimeFrameProviding;
using PlateRecognition.Events;
using Tests.PluginLoading;
using Xunit;

namespace Tests.AutoVprPlugin
{
    public class AutoVprPluginTests
    {
        private static readonly Guid ModuleId = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");

        [Fact]
        public void LoadedModuleRegistersAndStaysBehindTheRefusingLicence()
        {
            // The SDK plug-in is installed beside the module's assembly (a folder named by its Guid); the loader
            // takes the module from a plug-ins folder (Mono hands back the assembly already loaded from here).
            var sdk = Path.Combine(Path.GetDirectoryName(typeof(AutoPlateModule).Assembly.Location), ModuleId.ToString());
            Directory.CreateDirectory(Path.Combine(sdk, "cfg"));
            try
            {
                LoadAndStart();
            }
            finally
            {
                Directory.Delete(sdk, true);
            }
        }

        private static void LoadAndStart()
        {
            var registry = PluginFolder.Load(null, "068_AutoVprPlugin");

            Assert.Equal("PlateRecognition.Server.Calvara", registry.Plugins[new Guid("5E5767E8-F848-48FD-974C-C04E5CA187AA")].Name);
            var moduleType = registry.FindType(registry.AnalystTypes, ModuleId);
            Assert.Equal("AutoPlateModule", moduleType.Name);
            // The licence provider is registered; with no dongle licence manager it gives no licence.
            var providers = moduleType.Assembly.GetType("AppHost.LicenseProviders");
            var args = new object[] { ModuleId, null };
            Assert.True((bool)providers.GetMethod("TryGet").Invoke(null, args));
            var licence = new object[] { null };
            Assert.False((bool)args[1].GetType().GetMethod("TryGetLicenseInfo").Invoke(args[1], licence));

            // Started on a channel by the server's analyst feeder: on a server of its own the start fails (no
            // dongle, no licensed feature); behind a plug-in API host every frame gives the licence-error event.
            var events = new List<RawEvent>();
            var serverRole = moduleType.Assembly.GetType("ModuleApi.AnalysisModuleBase+ServerRole");
            var apiHost = Activator.CreateInstance(moduleType.Assembly.GetType("ModuleApi.ModuleInitParams"),
                new object[] { null, Enum.Parse(serverRole, "ServerWithGardalorPluginApi") });
            using (var feeder = new AnalystFeeder(registry, (channel, e, alarm) => events.Add(e)))
            {
                var error = Assert.ThrowsAny<Exception>(() => feeder.Start(new[] { new AnalystChannelSetting(Guid.NewGuid(), ModuleId, null) }));
                Assert.Equal("Error init auto plate module", error.Message);
                var behindApi = Guid.NewGuid();
                feeder.Start(new[] { new AnalystChannelSetting(behindApi, ModuleId, apiHost) });
                feeder.OnFrame(behindApi, DateTime.UtcNow, new System.Windows.Rect[0]);
                feeder.OnFrame(behindApi, DateTime.UtcNow, new System.Windows.Rect[0]);
            }
            Assert.Equal(2, events.OfType<LicenseErrorEvent>().Count());
        }

        private static PlateResult Plate(uint track, uint flags, string text)
        {
            return new PlateResult { TrackId = track, Flags = flags, Left = 100, Top = 50, Right = 300, Bottom = 100, PlateText = text, CountryName = "NL",
                Timestamp = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc).Ticks / 10, Confidence = 90 };
        }

        [Fact]
        public void RecognitionsBecomePlateEventsWithoutRepeats()
        {
            var settings = ChannelSettings.GetDefaultSettings();
            settings.TimeSecNotRecognizeSamePlate = 60;
            var processor = new PlateEventProcessor(settings, new PlateRecognizer());
            var queue = new DataQueue<PlateRecognizedEvent>(10);
            var frame = new ImageFrame(Guid.NewGuid(), 1000, 500, 3000, DateTime.UtcNow, null);

            processor.ProcessDetection(Plate(1, 0, "AB123C"), ref queue, frame);
            processor.ProcessDetection(Plate(1, 0, "AB123C"), ref queue, frame);   // same track again
            processor.ProcessDetection(Plate(1, 2, "AB123D"), ref queue, frame);   // track ends read otherwise
            processor.ProcessDetection(Plate(2, 0, "AB123C"), ref queue, frame);   // same plate, new track, within 60 s

            var first = queue.Dequeue(0);
            Assert.Equal("AB123C", first.PlateText);
            Assert.Equal(0.1, first.L, 3);
            Assert.Equal(0.2, first.B, 3);
            Assert.Equal("AB123D", queue.Dequeue(0).PlateText);
            Assert.Null(queue.Dequeue(0));
        }

        [Fact]
        public void ChannelSettingsTravelAsBytesAndAreImportedBehindTheDongle()
        {
            var module = new AutoPlateModule();
            var settings = ChannelSettings.GetDefaultSettings();
            settings.DbId = "gate-1";
            settings.TimeSecNotRecognizeSamePlate = 15;
            module.CurrentSettings = settings;

            var copy = new AutoPlateModule();
            copy.LoadSettings(module.SaveSettings());
            Assert.Equal("gate-1", copy.CurrentSettings.DbId);
            Assert.Equal(15, copy.CurrentSettings.TimeSecNotRecognizeSamePlate);

            // The settings exchange stays behind the dongle (no key: not loaded); an imported
            // settings file becomes the SDK's channel settings file.
            var exported = (global::PlateRecognition.Settings.Calvara.Settings.SettingsTranslationOutput)module.GetSettings();
            Assert.False(exported.IsLoadedKey);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(PluginPaths.ChannelSettingsPath)));
            var lines = new[] { "<ChannelSettings>", "  <DbId>gate-2</DbId>", "</ChannelSettings>" };
            module.HandleCommand(new global::PlateRecognition.Commands.ImportSettingsCommand(new global::PlateRecognition.Common.SettingsFileContent(lines)));
            Assert.Equal(lines, File.ReadAllLines(PluginPaths.ChannelSettingsPath));

            // A version file ending in a newline, as editors write it, names the required SDK.
            var versionFile = Path.Combine(Path.GetDirectoryName(PluginPaths.ChannelSettingsPath), "PluginSdkVersion.txt");
            File.WriteAllText(versionFile, "2.14.0\n");
            Assert.True(PluginPaths.IsRequiredSdkVersionInstalled());
            Assert.Equal("2.14.0", ChannelSettingsLoader.LoadGeneralSettings(out var sdkInstalled).Version);
            Assert.True(sdkInstalled);
            File.Delete(versionFile);
        }
    }
}
