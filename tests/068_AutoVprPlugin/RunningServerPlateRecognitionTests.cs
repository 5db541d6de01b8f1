using System;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;

namespace Tests.AutoVprPlugin
{
    [Collection("Licensing")]
    public class RunningServerPlateRecognitionTests
    {
        private static readonly Guid PlateModule = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");

        [Fact]
        public void ServerLoadsThePlatePluginsAndTheDongleRefusesThePlateModuleOnTheStandInCamerasChannel()
        {
            using (var camera = new StandInCamera(CameraKitHost.H264(), null, "admin", "secret"))
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(PlateModule);
                var lobby = CameraKitHost.RtspChannel(camera, "Lobby");   // attaches no plate module
                var plugins = new[] { "070_PlateRecognition.dll", "068_AutoVprPlugin.dll", "006_PlateDatabase.dll", "EPPlus.dll", "FuzzySharp.dll" };
                // The SDK plug-in is installed beside the module (a folder named by its Guid).
                Action<string> prepare = app => { RunningServer.WithPlugins(plugins, channel, lobby)(app); System.IO.Directory.CreateDirectory(System.IO.Path.Combine(app, "Plugins", PlateModule.ToString(), "cfg")); };
                const string users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";
                using (var server = new RunningServer(config => config.Replace("<Users />", users), 86, prepare))
                {
                    Assert.True(server.WaitForLog("Analyst " + PlateModule.ToString().ToLowerInvariant() + " did not start on channel " + channel.Name + "."), server.Log);
                    Assert.Contains("PlateRecognition.CarException: Fail try read hasp-keys info.", server.Log);   // no dongle licence manager at 127.0.0.1:1947
                    // 006's worker (server function of the same id) started on the channel from the server's context (database config, settings, events).
                    Assert.True(server.WaitForLog("Server function " + PlateModule.ToString().ToLowerInvariant() + " configured on channel " + channel.Name + "."), server.Log);
                    // Only where the channel attaches it: the functions are configured before the channels start.
                    Assert.True(server.WaitForLog("Channel Lobby (" + lobby.Id + ") started."), server.Log);
                    Assert.DoesNotContain("configured on channel Lobby", server.Log);
                    // The cars REST API is behind the server's licence check.
                    Assert.Contains("License error", server.Http("/api/cars?login=operator&password=secret"));
                    Assert.Contains("Plug-in registered: PlateRecognition.Server.Calvara (5e5767e8-f848-48fd-974c-c04e5ca187aa, Northwind Imaging Ltd): 0 event types, 1 analysts", server.Log);
                    Assert.Contains("Plug-in registered: PlateRecognition.Common (ac0f04f7-218c-420a-a777-f45bad8506a8, Example Vendor): 7 event types", server.Log);
                    Assert.Contains("Plug-in registered: Cars REST API plugin (6a6e0ae3-1e51-438a-a028-d49723295a7b, ): 0 event types, 0 analysts, 0 video filters, 0 event processors, 1 functions, 1 REST handlers", server.Log);
                }
            }
        }
    }
}
