extern alias rp055;
using System;
using System.Collections.Generic;
using System.Windows;
using App.Client.PluginLoading;
using IpCamera;
using MotionBlur.Common;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.PluginCommands
{
    [Collection("Licensing")]
    public class PluginCommandRequestTests
    {
        private static readonly Guid FunctionId = new Guid("9B4CFCBB-8144-4F27-865D-D5DFAA8C44F9");

        private static sc.ExecutePluginCommandRequest MaskRequest(params Guid[] channels)
        {
            return new sc.ExecutePluginCommandRequest { Command = new rp055::Gardalor.PluginCommand { PluginId = FunctionId, ChannelIds = new List<Guid>(channels),
                ObjectBytes = Gardalor.Util.SerializationHelper.Serialize(new MotionBlurGetMaskAndSettingsCommand(80, 80)) } };
        }

        /// <summary>
        /// Behind the licence check, the plug-in command processor hands a mask request for each channel to 044's
        /// function configured for it: the channel with zones gets their mask; a channel the function was not
        /// configured for gets null, and the others still get their answer.
        /// </summary>
        [Fact]
        public void TheProcessorAnswersAMaskRequestWithTheMaskOfTheChannelsZones()
        {
            var channel = Guid.NewGuid();
            var functions = new ServerFunctionHost(Tests.PluginLoading.PluginFolder.Load());
            var zone = new BlurZone(Guid.NewGuid(), new[] { new Point(0.5, 0.5), new Point(0, 0) }, "z");
            functions.Configure(FunctionId, channel, new ChannelSpecificSettings(new List<BlurZone> { zone }, BlurOptions.High));
            var processor = new rp.ExecutePluginCommandRequestProcessor(new sc.PluginCommandExecutor((c, f, command) => functions.SendCommand(f, c, command)));
            object answer = null;

            var unknown = Guid.NewGuid();
            Assert.Null(processor.Execute(MaskRequest(channel, unknown), a => answer = a));

            var results = Assert.IsType<Dictionary<Guid, object>>(answer);
            var mask = Assert.IsType<MotionBlurGetMaskAndSettingsCommandResult>(results[channel]);
            Assert.Equal(BlurOptions.High, mask.BlurOptions);
            Assert.Equal(new short[] { 1, 1, 0 }, new[] { mask.MotionMask[0, 0], mask.MotionMask[6, 6], mask.MotionMask[7, 7] });
            Assert.Null(results[unknown]);
        }

        /// <summary>
        /// The running server (-instance 71) with 042/044 in Plugins and one stand-in camera channel attaching 044's
        /// function configures it on the channel at start; a signed-in mask request over the request port is refused without a key.
        /// </summary>
        [Fact]
        public void TheRunningServerConfiguresTheFunctionAndRefusesTheRequestWithoutAKey()
        {
            const string users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";
            using (var camera = new StandInCamera(null, CameraKitHost.MakeVideo("-c:v mjpeg", "mjpeg", 10), "admin", "secret"))
            {
                var channel = CameraKitHost.MjpegChannel(camera);
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(FunctionId);
                using (var server = new RunningServer(config => config.Replace("<Users />", users), 71,
                           RunningServer.WithPlugins(new[] { "042_MotionBlur.dll", "044_MotionBlurPlugin.dll" }, channel)))
                {
                    Assert.True(server.WaitForLog("Server function " + FunctionId + " configured on channel " + channel.Name, 60), server.Log);
                    var request = MaskRequest(channel.Id);
                    request.AuthInfo = new Gardalor.AuthInfo { UserName = "operator", Password = "secret" };
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(request))).Message);
                }
            }
        }
    }
}
