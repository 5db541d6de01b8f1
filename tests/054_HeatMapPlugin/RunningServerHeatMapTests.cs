extern alias rp055;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.Analysis.TrackerNS;
using HeatMaps.Common;
using HeatMaps.Logic;
using IpCamera;
using Tests.NetworkServer;
using Tests.PeopleCounting;
using Xunit;
using sc = rp055::ServerCore;

namespace Tests.HeatMaps
{
    [Collection("Licensing")]
    public class RunningServerHeatMapTests
    {
        [Fact]
        public void ServersChannelGivesItsMovingObjectsToTheHeatMapWorker()
        {
            const string users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";
            var worker = new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124");
            // motion in the left part of the picture only
            var video = Scene.Video(40, ("20x50", "5+abs(mod(t*30,80)-40)", "35"));
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, worker, new HeatMapChannelSpecificSettings { DecayTime = HeatMapDecayTime.Ten, IsSaveHMData = true });
                var withPlugins = RunningServer.WithPlugins(new[] { "030_HeatMapCaching.dll", "054_HeatMapPlugin.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" }, channel);
                string plans = null;
                // The plug-in's general settings in the common config: where the plan images go.
                Action<string> prepare = app =>
                {
                    withPlugins(app);
                    plans = Path.Combine(app, "HeatMapPlans");
                    var dataDirectory = AppServices.ServerPaths.DataDirectory;
                    try
                    {
                        AppServices.ServerPaths.DataDirectory = app;
                        HeatMapCaching.ReportContext.Initialize(new Gardalor.PluginHosting.PluginRegistry(new App.Client.PluginLoading.PluginLocalization()));
                        var config = new Gardalor.ConfigProviding.SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                        config.Config.PluginSettings[worker] = Gardalor.Util.SerializationHelper.Serialize(
                            new HeatMapGeneralSettings { PathToSavedHMData = plans, SaveHMDataUnloadPeriod = PeopleCountingReportPeriodDuration.Minute });
                        // the plan "Shop" with the camera's field of view; its picture in the config storage's backup (the
                        // server's config storage, made anew at its start, takes its plans' pictures from there)
                        var shop = FloorPlan.Create("Shop", channel.Id);
                        var plan = (Gardalor.ConfigProviding.Plan)shop.GetSource();
                        plan.Name = "Shop";
                        plan.ImageId = Guid.NewGuid();
                        Directory.CreateDirectory(Path.Combine(app, "Data", "ConfigStorageBackup", "Plans"));
                        File.Copy(shop.GetFullPathToImage(), Path.Combine(app, "Data", "ConfigStorageBackup", "Plans", plan.ImageId.ToString()));
                        config.Config.Plans.Add(plan);
                        new App.Client.ServerConfigReader().WriteConfig(config);
                        // an archive drive: the channel records there, the plan's picture is its recorded frame
                        var serverSettings = Gardalor.Config.ServerSettings.GetDefaultServerSettings(2);
                        serverSettings.IsPortOpeningEnable = false;
                        serverSettings.archiveDrivesList.Add(new Gardalor.Config.ArchiveDriveSettings { DriveName = app + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 });
                        new App.Client.ServerConfigReader().Save(serverSettings);
                    }
                    finally
                    {
                        AppServices.ServerPaths.DataDirectory = dataDirectory;
                    }
                };
                using (var server = new RunningServer(config => config.Replace("<Users />", users), 132, prepare))
                {
                    Assert.True(server.WaitForLog("Plug-in registered: HeatMaps.Server", 30), server.Log);
                    Assert.True(server.WaitForLog("Analyst " + worker.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    // the server's configuration reached the worker: its plan saver made the folder of the general settings
                    Assert.True(Directory.Exists(plans), server.Log);
                    Assert.True(server.WaitForLog("Motion detection on channel " + channel.Name + " (" + channel.Id + "): first objects", 30), server.Log);
                    System.Threading.Thread.Sleep(3000);
                    // the worker takes the frames without fault (its activity goes to the archive every 5 minutes)
                    Assert.DoesNotContain("[HeatMap]", server.Log);
                    Assert.DoesNotContain("failed on a frame of channel " + channel.Id, server.Log);
                    // a client's show command on the request port: refused without a key
                    var request = new sc.ExecutePluginCommandRequest { Command = new rp055::Gardalor.PluginCommand { PluginId = worker, ChannelIds = new List<Guid> { channel.Id },
                        ObjectBytes = Gardalor.Util.SerializationHelper.Serialize(new HeatMapChangeShowCommand(true)) } };
                    request.AuthInfo = new Gardalor.AuthInfo { UserName = "operator", Password = "secret" };
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(request))).Message);
                    // when the minute ends, the plan saver saves the plan with the camera's heat map of that minute
                    var saved = new string[0];
                    for (var waited = 0; waited < 80 && saved.Length == 0; waited++, System.Threading.Thread.Sleep(1000))
                        saved = Directory.GetFiles(plans, "PlanWithHeatMap_Shop_*.jpg");
                    Assert.True(saved.Length == 1, server.Log);
                    using (var image = new System.Drawing.Bitmap(saved[0]))
                    {
                        Assert.Equal(new System.Drawing.Size(200, 150), image.Size);
                        // the camera's recorded picture in its view on the (white) plan: the scene's dark ground, the lighter box on it
                        int ground = image.GetPixel(110, 60).R, box = Enumerable.Range(22, 96).Max(x => image.GetPixel(x, 60).R);
                        Assert.True(ground < 200 && box > ground + 20, ground + " " + box + Environment.NewLine + server.Log);
                    }
                }
            }
        }
    }
}
