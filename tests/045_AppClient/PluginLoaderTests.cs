using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Client.PluginLoading;
using PluginContracts;
using Xunit;
using Gardalor.PluginHosting;

namespace Tests.PluginLoading
{
    public class PluginLoaderTests
    {
        [Fact]
        public void LoadsThePluginsOfTheFolderTheSettingNamesAndLogsEachRegistration()
        {
            var folder = PluginFolder.Create();
            File.WriteAllText(Path.Combine(folder, "native.dll"), "not an assembly");
            var log = new List<string>();
            var registry = new PluginRegistry(new PluginLocalization());

            var loaded = new PluginLoader(registry, log.Add).LoadFolder(PluginLoader.GetPluginsFolder(folder));

            Assert.Equal(4, loaded.Count);
            Assert.Equal(4, log.Count(l => l.StartsWith("Plug-in registered: ")));
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: Auto zoom (7ea8aaaf-58ee-444b-ba89-f44fe458de1a"));
            Assert.Equal(new[] { "AutoZoomEvent" }, registry.EventTypes.Select(t => t.Name));
            Assert.Equal(new[] { "AutoZoomPlugin" }, registry.AnalystTypes.Select(t => t.Name));
            Assert.Equal(new[] { "MotionBlurMaskHandler" }, registry.FunctionTypes.Select(t => t.Name));

            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins"), PluginLoader.GetPluginsFolder(null));
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "custom"), PluginLoader.GetPluginsFolder("custom"));
            var none = new PluginLoader(new PluginRegistry(null), log.Add).LoadFolder(Path.Combine(folder, "missing"));
            Assert.Empty(none);
            Assert.Contains(log, l => l.Contains("does not exist"));
        }

        private class Failing : IPluginDescriptor
        {
            public Guid Id => new Guid("5A1D3C1E-0000-4000-8000-000000000001");
            public string Name => "failing";
            public string Manufacturer => "";
            public void Initialize(IPluginRegistrar host)
            {
                host.RegisterEventType(typeof(string));
                throw new InvalidOperationException("broken");
            }
        }

        [Fact]
        public void KeepsNothingOfAPluginWhoseInitializeFailsAndTakesRegistrationsOnlyDuringInitialize()
        {
            var registry = PluginFolder.Load();

            Assert.Throws<InvalidOperationException>(() => registry.Add(new Failing()));
            Assert.DoesNotContain(new Guid("5A1D3C1E-0000-4000-8000-000000000001"), registry.Plugins.Keys);
            Assert.DoesNotContain(typeof(string), registry.EventTypes);
            Assert.Throws<InvalidOperationException>(() => registry.RegisterEventType(typeof(string)));
            Assert.Equal(4, registry.Plugins.Count);
        }
    }
}
