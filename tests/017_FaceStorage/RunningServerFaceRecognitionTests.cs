using System;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;

namespace Tests.FaceStorage
{
    [Collection("Licensing")]
    public class RunningServerFaceRecognitionTests
    {
        private static readonly Guid FaceRecognitionModule = new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240");

        [Fact]
        public void ServerLoadsBothPluginsAndRefusesTheUnlicensedFaceModuleOnTheStandInCamerasChannel()
        {
            using (var camera = new StandInCamera(Tests.FaceDetection.RunningServerFaceDetectionTests.MarkedScene(), null, "admin", "secret"))
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(FaceRecognitionModule);
                var plugins = new[] { "019_FaceRecognition.dll", "017_FaceStorage.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll", "FuzzySharp.dll", "FaceSdk.dll" };
                const string users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";
                using (var server = new RunningServer(config => config.Replace("<Users />", users), 55, RunningServer.WithPlugins(plugins, channel)))
                {
                    Assert.True(server.WaitForLog("Analyst " + FaceRecognitionModule.ToString().ToLowerInvariant() + " did not start on channel " + channel.Name + "."), server.Log);
                    Assert.Contains("Analytics task FaceRecognitionModule refused: it is not licensed on this server", server.Log);
                    Assert.Contains("Plug-in registered: FaceRecognition.Common (504c9d9b-259e-498c-b4d4-d3b55bcc76dd", server.Log);
                    Assert.Contains("Plug-in registered: Faces REST API plugin (dc20ee6a-bb78-49a1-8935-08ad2d4dd410", server.Log);
                    // The faces REST API is behind the server's licence check.
                    Assert.Contains("License error", server.Http("/api/faces?login=operator&password=secret"));
                }
            }
        }
    }
}
