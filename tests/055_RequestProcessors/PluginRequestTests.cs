extern alias rp055;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using App.Client.PluginLoading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using HeatMapCaching;
using HeatMaps.Common;
using HeatMaps.Logic;
using Tests.PluginLoading;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.RequestAreas
{
    /// <summary>
    /// Plug-in infos and commands (the plate-recognition trial) and motionfragments: refused
    /// for the licence by the keyless running server, then in process behind the check.
    /// </summary>
    [Collection("Licensing")]
    public class PluginRequestTests
    {
        private static readonly Guid HeatMapServer = new Guid("2FEC4CBE-9308-467B-A95D-1261926ED316");
        private static readonly Guid Worker = new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124");

        private static readonly Rect[] Left = { new Rect(0, 0, 0.25, 1) };
        private static readonly IAuthorizator Authorizator = Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? new User { Name = "op" } : (object)true);

        /// <summary>The running server (-instance 153, no key) answers each of these requests of a signed-in user with the licence refusal.</summary>
        [Fact]
        public void TheRunningServerRefusesPluginRequestsTheTrialAndMotionFragmentsForTheLicence()
        {
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users), 153))
            {
                var auth = new AuthInfo { UserName = "op", Password = "pw" };
                foreach (var request in new ServerRequest[] { new sc.AdditionalPluginInfoRequest { PluginId = HeatMapServer, AuthInfo = auth },
                             new sc.PluginCommandRequest { Command = new rp055::Gardalor.PluginCommand(), AuthInfo = auth },
                             new rp055::Gardalor.ClientServer.ActivateTrialPlateRecognitionLicenseRequest { LicenseType = PlateRecognitionLicenseType.FourTrial, AuthInfo = auth } })
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(request))).Message);
                Assert.Contains("License error", server.Http("/motionfragments?login=op&password=pw&camerasids=" + Guid.NewGuid()));
            }
        }

        /// <summary>The server's loader puts its plug-ins into the catalogue: a loaded one's info is answered (one object), an unknown id gets none.</summary>
        [Fact]
        public void PluginInfoIsAnsweredForALoadedPlugin()
        {
            PluginFolder.Load(null, "030_HeatMapCaching", "054_HeatMapPlugin");
            Func<Guid, List<object>> ask = id =>
            {
                var sent = new List<object>();
                Assert.Null(((ITypedRequestProcessor)new rp.AdditionalPluginInfoRequestProcessor(new sc.RequestContext2(Authorizator, null)))
                    .Execute(new sc.AdditionalPluginInfoRequest { PluginId = id }, sent.Add));
                return sent;
            };
            // The heat-map descriptor is no AnalyticsRule: its info is the bare object the processor falls back to.
            Assert.Equal(typeof(object), Assert.Single(ask(HeatMapServer)).GetType());
            Assert.Empty(ask(Guid.NewGuid()));
        }

        /// <summary>
        /// The obsolete PluginCommandRequest finds the channel's session among the feeder's (as 045's PluginsModule hands them
        /// on) and its command reaches the heat-map worker there; a channel without a session answers null.
        /// </summary>
        [Fact]
        public void PluginCommandRequestReachesTheAnalystOnTheChannel()
        {
            var registry = PluginFolder.Load(null, "030_HeatMapCaching", "054_HeatMapPlugin");
            var events = new List<RawEvent>();
            var channel = Guid.NewGuid();
            var settings = new HeatMapChannelSpecificSettings();
            var configuration = Tests.HeatMaps.HeatMapConfiguration.Create(new Dictionary<Guid, string> { [channel] = "Entrance" }, new List<Gardalor.Common.IFloorPlan>(), new HeatMapGeneralSettings(), settings);
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => events.Add(e)))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel, Worker, Gardalor.Util.SerializationHelper.Serialize(settings)) { Configuration = configuration } });
                feeder.OnFrame(channel, DateTime.UtcNow, Left);
                Assert.Empty(events);
                var output = new MemoryStream();
                sc.RequestContext.SetCurrentResponse(new sc.ResponseWrapper(output));
                var other = Guid.NewGuid();
                Assert.Null(((ITypedRequestProcessor)new rp.PluginCommandRequestProcessor(new sc.RequestContext(), new sc.AnalyticsSessionProvider(feeder.GetAnalyticsSessions)))
                    .Execute(new sc.PluginCommandRequest { Command = new rp055::Gardalor.PluginCommand { PluginId = Worker, ChannelIds = new List<Guid> { channel, other },
                        ObjectBytes = Gardalor.Util.SerializationHelper.Serialize(new HeatMapChangeShowCommand(true)) } }, _ => { }));

                // After the head, two length-headed pieces: the wrapper, then the results.
                var bytes = output.ToArray();
                var at = System.Text.Encoding.ASCII.GetString(bytes).IndexOf("\r\n\r\n") + 4;
                at += 4 + BitConverter.ToInt32(bytes, at);
                var results = (Dictionary<Guid, object>)Gardalor.Util.SerializationHelper.Deserialize(bytes.Skip(at + 4).Take(BitConverter.ToInt32(bytes, at)).ToArray());
                Assert.Equal(new[] { channel, other }, results.Keys);
                Assert.Null(results[other]);
                feeder.OnFrame(channel, DateTime.UtcNow.AddSeconds(1), Left);
                Assert.IsType<HeatMapShowOnScreenEvent>(Assert.Single(events));
            }
        }

        /// <summary>Trial activation stays behind its licence controller: none is registered on this server, so it is refused.</summary>
        [Fact]
        public void TrialActivationIsRefusedWithoutALicenceController()
        {
            var refusal = ((ITypedRequestProcessor)new rp.ActivatePlateRecognitionLicenseProcessor(new sc.LicenseControllerRegistry()))
                .Execute(new rp055::Gardalor.ClientServer.ActivateTrialPlateRecognitionLicenseRequest { LicenseType = PlateRecognitionLicenseType.FourTrial }, _ => { });
            Assert.Equal("License controller for plate recognition was not registered", Assert.IsType<rp055::Gardalor.ClientServer.LicenseControllerException>(refusal).Message);
        }
    }
}
