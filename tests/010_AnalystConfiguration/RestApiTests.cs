extern alias a010;
using System;
using System.IO;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::AccessRules;
using Gardalor;
using a010::Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.AnalystConfiguration
{
    public class RestApiTests
    {
        private class Store : IVideowallConfigStore
        {
            public CommonConfig Config;
            public void SaveCommonConfig(CommonConfig config) { Config = config; }
            public CommonConfig GetConfig() { return Config; }
            public CommonConfig GetCommonConfigCopy() { return Config; }
            public void SaveServerData(string username, byte[] data) { }
            public void SaveVideowallConfig(VideowallConfig videowallConfig) { }
            public VideowallConfig GetVideowallConfig() { return null; }
            public byte[] GetServerSnapshot(Guid serverId) { return null; }
        }

        private class ConfigWriter : a010::EventUtilities.ISingleServerConfigWriter
        {
            public Guid GetServerId() { return Guid.Empty; }
            public void SaveConfig(SingleServerConfig config) { }
            public void UpdateSingleServerConfigStorageServerUrl(SingleServerConfig config) { }
        }

        private class NoLicence : ILicenseParametersReader
        {
            public LicParams LicenseParameters => null;
            public LicenseInformation LicenseInformation => null;
        }

        private class Platform : IPlatformSettingsProvider
        {
            public ServerConfigurationInfo GetCurrentServerConfig() { return new ServerConfigurationInfo(); }
        }

        private static RawHttpResponse Get(IAppServiceHost host, string path, AuthInfo caller)
        {
            var processor = new RestApiRequestProcessor(new ConfigRequestContext(new IRouteMatcher[] { new CameraRouteResolver(host) }), host);
            var response = new RawHttpResponse();
            processor.Attach(new RawHttpRequest("GET", new Uri("http://127.0.0.1:8080" + path)), response, caller, null);
            processor.ProcessRequest();
            return response;
        }

        [Fact]
        public void CameraDetailsGiveItsPeopleCounterSettingsToAnAllowedCaller()
        {
            var config = new CommonConfig("hash") { SuperUser = "root", SuperPass = "pw" };
            var camera = new SecChannel { Id = Guid.NewGuid(), Name = "Entrance" };
            config.ChannelsConfig.AddChannel(null, camera);
            var reader = new SingleServerConfigReader(Path.Combine(Path.GetTempPath(), "none-" + Guid.NewGuid() + ".xml"));
            var host = new ConfigServiceContainer(reader, new ConfigWriter(), new StorageManager(reader), new AppSettings(new NoLicence()), new Platform());
            host.Initialize(new Store { Config = config }, null);
            var root = AuthInfo.CreateFromStrings("root", "pw");

            var response = Get(host, "/api/cameras/" + camera.Id, root);

            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
            // No people counter on the camera: disabled, with a horizontal line across the middle.
            var settings = JObject.Parse(response.GetBodyText())["AnalyticsSettings"]["PeopleCounterSettings"];
            Assert.False((bool)settings["Enabled"]);
            Assert.Equal(new[] { 0.05, 0.5, 0.95, 0.5 }, new[] { (double)settings["LineBeginX"], (double)settings["LineBeginY"], (double)settings["LineEndX"], (double)settings["LineEndY"] });

            // Attached without stored settings: the analyst's own default line (vertical, across the middle).
            camera.AttachedAnalysts.Add(new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C"));
            settings = JObject.Parse(Get(host, "/api/cameras/" + camera.Id, root).GetBodyText())["AnalyticsSettings"]["PeopleCounterSettings"];
            Assert.True((bool)settings["Enabled"]);
            Assert.Equal(new[] { 0.5, 0.1, 0.5, 0.9 }, new[] { (double)settings["LineBeginX"], (double)settings["LineBeginY"], (double)settings["LineEndX"], (double)settings["LineEndY"] });

            Assert.Equal(System.Net.HttpStatusCode.NotFound, Get(host, "/api/cameras/" + Guid.NewGuid(), root).StatusCode);
            Assert.Equal(System.Net.HttpStatusCode.Forbidden, Get(host, "/api/cameras/" + camera.Id, AuthInfo.CreateFromStrings("guest", "x")).StatusCode);
        }
    }
}
