extern alias app053;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using app053::App.Archiving;
using app053::AppServices;
using app053::Gardalor.ConfigProviding;
using Gardalor;
using Gardalor.ClientServer;
using app053::Gardalor.ClientServer.Config;
using Gardalor.Config;
using Gardalor.Util;
using Tests.NetworkServer;
using Xunit;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// The client's config validation (ConfigurationValidator): it reports what it finds as error and
    /// warning events, the servers' licences first.
    /// </summary>
    [Collection("053 client session")]
    public class ConfigValidationTests
    {
        private static readonly Guid HeatMap = new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124");

        private sealed class Runner : ITaskRunner
        {
            public void Start() { }
            public Task RunAsync() => Task.CompletedTask;
            public void Stop() { }
        }

        private static (List<NotificationMessage> errors, List<NotificationMessage> warnings) Validate(CommonConfig config, UserGroup group)
        {
            var errors = new List<NotificationMessage>();
            var warnings = new List<NotificationMessage>();
            var validator = new ConfigurationValidator(config, group, new ServerPolicy(), new Runner());
            validator.ErrorOccurred += errors.Add;
            validator.WarningOccurred += warnings.Add;
            validator.Validate();
            return (errors, warnings);
        }

        private static CommonConfig ConfigWith(params SecServer[] servers)
        {
            var config = new CommonConfig { Id = Guid.NewGuid() };
            var admins = new UserGroup { Id = Guid.NewGuid(), Name = "Admins", IsAdmin = true, CanConfigure = true, CanCreateViews = true };
            config.UserGroups.Add(admins);
            config.Users.Add(new User { Id = Guid.NewGuid(), Name = "admin", Group = admins });
            config.Servers.AddRange(servers);
            return config;
        }

        [Fact]
        public void Validation_ReportsChannelErrorsAndSetsTheEdition()
        {
            // A licensed Server edition beside a Lite one (they may mix): the system becomes Lite. A channel
            // bound to no server is an error; two cameras on one address a warning; nothing else is wrong.
            var main = new SecServer { Id = Guid.NewGuid(), Name = "Main", Ip = "127.0.0.1", LicParams = new LicParams { SystemEdition = SystemEditions.Server, MaxCameras = 4 } };
            var lite = new SecServer { Id = Guid.NewGuid(), Name = "Lite", Ip = "127.0.0.2", LicParams = new LicParams { SystemEdition = SystemEditions.Lite, MaxCameras = 4 } };
            var config = ConfigWith(main, lite);
            config.SystemEdition = SystemEditions.Max;
            Guid bound = Guid.NewGuid(), unbound = Guid.NewGuid();
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = bound, Name = "Gate", Ip = "10.0.0.5" });
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = unbound, Name = "Yard", Ip = "10.0.0.5" });
            config.ChannelsBindings[bound] = new ChannelBindings { ServerId = main.Id };
            config.ChannelsBindings[unbound] = new ChannelBindings();

            var (errors, warnings) = Validate(config, config.UserGroups[0]);

            var error = Assert.Single(errors);
            Assert.Equal(NotificationType.Error, error.GetNotificationType());
            Assert.Equal(NotificationInitiatorType.Camera, error.GetInitiatorType());
            Assert.Equal("Yard", error.GetTitle());
            Assert.Equal("Camera \"Yard\" is not bound to a server.", error.GetDescription());
            Assert.Equal("Cameras \"Gate\", \"Yard\" have the same address 10.0.0.5.", Assert.Single(warnings).GetDescription());
            Assert.Equal(SystemEditions.Lite, config.SystemEdition);

            // Editions that may not mix (Professional and Lite): one error, the stored edition kept; a server
            // over its licence's camera count: the licence's error; a camera saving heat-map data on no plan.
            config.ChannelsBindings[unbound].ServerId = lite.Id;
            main.LicParams = new LicParams { SystemEdition = SystemEditions.Professional, MaxCameras = 0 };
            var gate = config.ChannelsConfig.GetChannel(bound);
            gate.AttachedAnalysts.Add(HeatMap);
            gate.AnalystsSettings[HeatMap] = SerializationHelper.Serialize(new global::HeatMaps.Logic.HeatMapChannelSpecificSettings { IsSaveHMData = true });
            (errors, _) = Validate(config, config.UserGroups[0]);
            Assert.Equal(new[] { "The servers' licences are of different editions.", "1 channels on the server, the licence allows 0", "Camera \"Gate\" saves heat-map data but is shown on no plan." },
                errors.ConvertAll(e => e.GetDescription()));
            Assert.Equal(SystemEditions.Lite, config.SystemEdition);

            // On a plan with its field of view shown the camera is fine.
            config.Plans.Add(new Gardalor.ConfigProviding.Plan { Id = Guid.NewGuid(), cameras = { new PlanCamera { channel_id = bound, CameraFieldOfView = new CameraFieldOfView { IsVisible = true } } } });
            (errors, _) = Validate(config, config.UserGroups[0]);
            Assert.Equal(2, errors.Count);

            // Two users of one name: reported.
            config.Users.Add(new User { Id = Guid.NewGuid(), Name = "admin", Group = config.UserGroups[0] });
            Assert.Contains("Several users are named \"admin\".", Validate(config, config.UserGroups[0]).errors.ConvertAll(e => e.GetDescription()));
        }

        [Fact]
        public async Task Validation_OfTheConfigTheRunningServerHands()
        {
            // The running server (045 as -instance 123) has no licence key: it refuses the user's config
            // ("License error") and its info (no licence needed to ask) names no licence; so the client's config
            // knows the server without licence parameters, and the validator reports the missing licence and stops.
            using (var server = new RunningServer(c => c.Replace("<Users />", "<Users><User><Name>op</Name><PassHash>pw</PassHash></User></Users>"), 123))
            {
                var urls = new ServerUrls("http://127.0.0.1:" + server.RequestPort);
                var auth = AuthInfo.CreateFromStrings("op", "pw");
                AppSession.Start(new ClientSession(urls.LocalUrl, auth));
                Assert.Contains("License error", Record.Exception(() => new ConfigProvider(urls, auth).GetSingleUserConfig())?.Message);
                var info = Assert.Single(await new ServerInfoReceiver(new ServerUrlSet()).ReceiveServerInfosAsync());
                Assert.Null(info.LicenseId);

                var config = ConfigWith(new SecServer { Id = info.ServerId, Name = info.ServerName, Ip = "127.0.0.1", Port = server.RequestPort });
                var (errors, warnings) = Validate(config, config.UserGroups[0]);

                var error = Assert.Single(errors);
                Assert.Equal(NotificationInitiatorType.License, error.GetInitiatorType());
                Assert.Equal("Server (127.0.0.1) : No licence information.", error.GetDescription());
                Assert.Empty(warnings);
            }
        }
    }
}
