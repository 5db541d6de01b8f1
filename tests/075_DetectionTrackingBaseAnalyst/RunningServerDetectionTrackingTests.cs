extern alias tr027;
using System;
using System.Collections.Generic;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using Gardalor.Config;
using Gardalor.Util;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using tr027::Tracking.Common;
using Xunit;
using DetectionClasses = Gardalor.Analysis.VideoAnalysts.DetectionClasses;
using DetectionSubClasses = Gardalor.Analysis.TrackerNS.DetectionSubClasses;

namespace Tests.DetectionTrackingBaseAnalyst
{
    [Collection("Licensing")]
    public class RunningServerDetectionTrackingTests
    {
        private static readonly Guid Module = new Guid("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");
        private static readonly Guid Tracker = new Guid("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0");

        /// <summary>
        /// The plug-ins of the detection module and the tracker, with the parts they call.
        /// </summary>
        internal static readonly string[] Plugins = { "075_DetectionTrackingBaseAnalyst.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll", "052_TrackingPlugin.dll", "027_Tracking.dll" };

        /// <summary>
        /// A stand-in camera channel running the detection module, the tracker (a line for persons, with its stored
        /// options: the neural detector and tracking) and the other analysts named.
        /// </summary>
        internal static SecChannel ModuleChannel(StandInCamera camera, params Guid[] analysts)
        {
            var channel = CameraKitHost.RtspChannel(camera);
            channel.IsMotionDetectorEnabled = true;
            channel.UseAnalysts = true;
            channel.Zones.Add(new MDZoneDef { MinObjWidth = 0.05f, MinObjHeight = 0.05f });
            channel.AttachedAnalysts.AddRange(new[] { Module, Tracker });
            channel.AttachedAnalysts.AddRange(analysts);
            var line = new TrackingAlertZone(Guid.NewGuid(), "Middle line", AlertZoneType.LineIntersection,
                new List<Point> { new Point(0.5, 0), new Point(0.5, 1) }, AlertZoneDirection.Both, 30, DetectionClasses.Person, DetectionSubClasses.Nothing);
            channel.AnalystsSettings[Tracker] = SerializationHelper.Serialize(new TrackingChannelSettings(new List<TrackingAlertZone> { line },
                new Rect(0, 0, 0.01, 0.01), new Rect(0, 0, 0.9, 0.9), new GUISDK.ZoneBase((byte[,])null), true));
            return channel;
        }

        /// <summary>
        /// The built server (-instance 54) with 075 and 052 in Plugins and a stand-in camera channel (a red marker moving
        /// across a grey scene) running the detection module and the tracker (a line and a zone for persons): the module
        /// is started with the tracker's stored options (the neural detector and tracking) and gets the channel's decoded
        /// pictures; the detector's model cannot be read here, so it reports that and gives no result.
        /// </summary>
        [Fact]
        public void ServerLoadsBothPluginsAndRunsTheModuleWithTheTrackersOptionsOnTheChannel()
        {
            using (var camera = new StandInCamera(Tests.FaceDetection.RunningServerFaceDetectionTests.MarkedScene(), null, "admin", "secret"))
            {
                var channel = ModuleChannel(camera);
                using (var server = new RunningServer(instance: 54, prepareApp: RunningServer.WithPlugins(Plugins, channel)))
                {
                    Assert.True(server.WaitForLog("Analyst DetectionAndTrackingAnalyst gives no result on channel " + channel.Id), server.Log);
                    Assert.Contains("Plug-in registered: DetectionTrackingBaseAnalyst (c543a6bc", server.Log);
                    Assert.Contains("Plug-in registered: Tracking.Server (72c46aa5", server.Log);
                    Assert.Contains("Plug-in registered: Tracking.Common (ff28c80b-ccaf-4f57-82a6-3c8079771005, ", server.Log);
                    Assert.Matches("Tracking.Common \\(ff28c80b[^)]*\\): 6 event types", server.Log);
                    Assert.Contains("Analyst " + Module.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", server.Log);
                    Assert.Contains("Analyst " + Tracker.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", server.Log);
                    // The tracker's options ask for the neural detector: its module folder is missing (or, when the tests'
                    // networks folder is on PATH, it holds no model that can be read).
                    Assert.True(server.Log.Contains("Folder with module not found") || server.Log.Contains("Failed to read neural networks"), server.Log);
                }
            }
        }
    }
}
