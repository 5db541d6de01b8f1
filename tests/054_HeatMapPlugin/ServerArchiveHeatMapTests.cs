using System;
using System.Collections.Generic;
using App.Client.PluginLoading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using HeatMaps.Common;
using HeatMaps.Logic;
using Tests.HeatMaps;
using Tests.PluginLoading;
using Xunit;

namespace Tests.ArchiveStorage
{
    // On the server's classes: the heat-map worker started by 045's feeder with the server's archive
    // (045 ServerArchiveService over a 014 archive) stores its activity there; the render over the range loads it back and
    // draws it over the camera's recorded picture.
    public partial class ArchiveStorageTests
    {
        [Fact]
        public void HeatMapWorkerStoresItsActivityInTheServersArchiveAndTheRenderLoadsItBack()
        {
            var worker = new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124");
            var registry = PluginFolder.Load(null, "030_HeatMapCaching", "054_HeatMapPlugin");
            // as the server hands the plug-ins' event types to the archive at its first start
            ArchiveCommon.ConfigHub.GetInstance().RegisterSaveable(registry.EventTypes);
            // the camera's recorded video (320x240 from T0, a little before now) in the server's archive, with its event database
            var archive = RecordVideo("h1", true);
            var common = new Tests.FaceDetection.FaceDetectionTests.Config();
            common.Common.ChannelsConfig.RootSecObject.channels.Add(new SecChannel { Id = channel, Name = "Camera 1" });
            var heat = new HeatMapChannelSpecificSettings();
            var configuration = HeatMapConfiguration.Create(new Dictionary<Guid, string> { [channel] = "Camera 1" });
            var initiator = new SystemInitiator(SystemInitiatorTypes.ArchiveModule);
            var service = new ServerArchiveService(() => archive, common);
            // the worker's events go into the archive as the server's channel hands them on (ArchiveManager.AddEvent)
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => archive.AddEvent(CoreEvent.CreateChannelEvent(c, e, initiator, alarm ? EventCategories.Alarm : EventCategories.Info))))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel, worker, Gardalor.Util.SerializationHelper.Serialize(heat)) { Configuration = configuration, Archive = service } });
                // five minutes of frames 10 s apart, motion in the left quarter of the picture on every second one
                var t0 = DateTime.UtcNow;
                for (var i = 1; i <= 31; i++)
                    feeder.OnFrame(channel, t0.AddSeconds(10 * i), i % 2 == 0 ? new[] { new System.Windows.Rect(0, 0, 0.25, 1) } : new System.Windows.Rect[0]);
            }

            var now = DateTime.UtcNow;
            var request = new FindSpecialEventsRequest(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { channel }), typeof(HeatMapDbDumpEvent).GUID,
                SelectedItems<EventCategories>.CreateAll(), now.AddMinutes(-10), now.AddMinutes(10), true, 0, 100, null, null);
            Assert.True(Wait(() => service.FindSpecialEvents(request).Events.Length == 1, 30000));

            // the render's activity over the range, loaded and normalised from the server's archive (054's request over 030's cache;
            // the frame drawn under it is the server archive's TryGetFrame, tested in ServerArchiveServiceGivesThePluginsTheDecodedFrameNearATime)
            var request2 = HeatMapRequest.Create(new EventDrivenPlugins.LibInterface(service), configuration, new List<Guid> { channel }, now.AddMinutes(-10), now.AddMinutes(10));
            using (var cache = new HeatMapCaching.HeatMapCache(service, null, configuration))
            {
                cache.StartRender(request2.Config);
                Assert.True(cache.GetFlags()[channel]);
                var activity = cache.GetActivity(channel);
                Assert.Equal(new[] { 40, 30 }, new[] { activity.Width, activity.Height });
                // motion in the left quarter (columns 0..9) only, at the peak
                Assert.Equal(new[] { 1.0, 1.0, 0.0, 0.0 }, new[] { activity.Field[0], activity.Field[29 * 40 + 9], activity.Field[10], activity.Field[39] });
            }
            // drawn as 054's plan saver draws a channel (its drawer over 030's layers) on the recorded picture the archive decodes
            // (TryGetFrame): red where the camera saw motion, blue elsewhere
            using (var drawer = new HeatMapDrawer(new EventDrivenPlugins.LibInterface(service), configuration, null))
            {
                drawer.Load(request2);
                using (var map = drawer.DrawChannel(channel))
                {
                    System.Drawing.Color hot = map.GetPixel(map.Width / 8, map.Height / 2), cold = map.GetPixel(map.Width * 5 / 8, map.Height / 2);
                    Assert.True(hot.R > hot.B + 40 && cold.B > cold.R + 40, $"{hot} {cold}");
                }
            }
        }
    }
}
