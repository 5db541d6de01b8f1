using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using App.Client.PluginLoading;
using Gardalor.Analysis.TrackerNS;
using Gardalor.PluginHosting;
using HeatMapCaching;
using HeatMaps.Common;
using Xunit;

namespace Tests.HeatMaps
{
    public class HeatMapCachingTests
    {
        private static readonly DateTime T0 = new DateTime(2026, 3, 2, 9, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void RendersEachChannelsArchiveActivityOnOneScale()
        {
            Guid busy = Guid.NewGuid(), quiet = Guid.NewGuid(), empty = Guid.NewGuid();
            var archive = new HeatMapArchive();
            // The busy camera: motion in the left quarter (two snapshots, 200/100 + 100/50 = 4 per cell);
            // the quiet one: the same cells at half that rate; a snapshot outside the range is not read.
            archive.Add(busy, HeatMapArchive.Dump(0, 9, 200, 100), T0.AddMinutes(10));
            archive.Add(busy, HeatMapArchive.Dump(0, 9, 100, 50), T0.AddMinutes(20));
            archive.Add(quiet, HeatMapArchive.Dump(0, 9, 100, 50), T0.AddMinutes(10));
            archive.Add(quiet, HeatMapArchive.Dump(0, 39, 255, 1), T0.AddHours(2));
            var configuration = HeatMapConfiguration.Create(new Dictionary<Guid, string> { [busy] = "Entrance", [quiet] = "Stock", [empty] = "Yard" });

            var config = HeatMapConfig.CreateFromChannel(archive, configuration, new List<Guid> { busy, quiet, empty }, T0, T0.AddHours(1));
            config.ShowGrid(true);
            config.ShowLabels(true);
            using (var cache = new HeatMapCacheFacade(archive, configuration))
            {
                cache.StartRender(config);

                Assert.Equal(new[] { true, true, false }, new[] { busy, quiet, empty }.Select(c => cache.GetFlags()[c]));
                // Normalised by the busiest camera's peak.
                Assert.Equal(1.0, cache.GetActivity(busy).Field[0], 6);
                Assert.Equal(0.5, cache.GetActivity(quiet).Field[5 * 40 + 9], 6);
                Assert.Equal(0.0, cache.GetActivity(busy).Field[20], 6);
                Assert.Null(cache.GetActivity(empty));

                // 800x600 over the archive frame: red where the camera saw motion, blue where it did not.
                var map = cache.GetBitmap(busy);
                Assert.Equal(new Size(800, 600), map.Size);
                Color hot = map.GetPixel(100, 300), cold = map.GetPixel(500, 300);
                Assert.True(hot.R > hot.B + 40 && cold.B > cold.R + 40, $"{hot} {cold}");
                Assert.NotNull(cache.GetMask(busy));
                Assert.NotNull(cache.GetBitmap(empty));

                // The same report asked for again (a new request's copy of the config) keeps each
                // channel's own label over its map.
                var label = Pixels(cache.GetBitmap(busy), new Rectangle(0, 0, 120, 16));
                cache.StartRender(new HeatMapConfig(config));
                Assert.Equal(label, Pixels(cache.GetBitmap(busy), new Rectangle(0, 0, 120, 16)));
            }

            // Normalising by time needs each snapshot's period: a snapshot without it stops the search.
            var noPeriod = HeatMapArchive.Dump(0, 9, 100, 0);
            noPeriod.Comment = null;
            archive.Add(busy, noPeriod, T0.AddMinutes(30));
            config.NormalizationMode(NormMode.Time);
            var error = Assert.Throws<WrongSearchParamsException>(() => new HeatMapCacheFacade(archive, configuration).StartRender(config));
            Assert.StartsWith("Normalising by time", error.Message);
        }

        [Fact]
        public void PlanOverlayWarpsACameraMapOntoItsFieldOfView()
        {
            var camera = Guid.NewGuid();
            var plan = FloorPlan.Create("Shop", camera);
            var map = new Bitmap(80, 60);
            using (var g = Graphics.FromImage(map))
                g.Clear(Color.Red);

            Assert.Equal(new List<Guid> { camera }, HeatCardBuilder.FilterCameraChannels(plan, new List<Guid> { camera, Guid.NewGuid() }));
            Assert.Null(HeatCardBuilder.FilterCameraChannels(plan, new List<Guid>()));

            using (var overlay = HeatCardBuilder.BuildPlanOverlay(plan, new Dictionary<Guid, Bitmap> { [camera] = map }))
            {
                Assert.Equal(new Size(200, 150), overlay.Size);
                Color inside = overlay.GetPixel(70, 60), outside = overlay.GetPixel(180, 130);
                Assert.True(inside.R > 200 && inside.G < 200, inside.ToString());
                Assert.Equal(Color.White.ToArgb(), outside.ToArgb());
            }
            // A camera not on the plan leaves nothing to draw.
            Assert.Null(HeatCardBuilder.BuildPlanOverlay(plan, new Dictionary<Guid, Bitmap> { [Guid.NewGuid()] = map }));
        }

        [Fact]
        public void StoredSettingsReadBackAndConfigCopiesAreIndependent()
        {
            ReportContext.Initialize(new PluginRegistry(new PluginLocalization()));
            var settings = new HeatMapGeneralSettings { SaveHMDataUnloadPeriod = PeopleCountingReportPeriodDuration.Minute };
            Assert.Equal("Logs_HeatMapsData", Path.GetFileName(settings.PathToSavedHMData));
            byte[] stored;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, settings);
                stored = stream.ToArray();
            }
            var read = Assert.IsType<HeatMapGeneralSettings>(new SettingsDeserializer().Deserialize(stored));
            Assert.Equal(PeopleCountingReportPeriodDuration.Minute, read.SaveHMDataUnloadPeriod);
            Assert.Equal(settings.PathToSavedHMData, read.PathToSavedHMData);

            var config = HeatMapConfig.CreateFromChannel(null, null, new List<Guid> { Guid.NewGuid() }, T0, T0.AddHours(1));
            var copy = new HeatMapConfig(config);
            copy.ChannelIds().Add(Guid.NewGuid());
            copy.Criteria().ChannelId = Guid.NewGuid();
            Assert.Single(config.ChannelIds());
            Assert.Equal(config.ChannelIds()[0], config.Criteria().ChannelId);
        }

        private static int[] Pixels(Bitmap bitmap, Rectangle area)
        {
            return Enumerable.Range(area.Top, area.Height).SelectMany(y => Enumerable.Range(area.Left, area.Width).Select(x => bitmap.GetPixel(x, y).ToArgb())).ToArray();
        }
    }
}
