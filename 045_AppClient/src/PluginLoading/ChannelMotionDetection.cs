using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PluginTools;
using PluginContracts;
using Gardalor.Config;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The server's motion detection, the detector of the channels' analysis: on a channel with motion
    /// detection on the server (on, and not the camera's own), the video filter a plug-in registered
    /// (024's MotionDetectionFilter) runs on each decoded picture, watching the channel's zones (each
    /// zone its cells, or the whole picture, its smallest object from the zone's minimum object size). Its merged
    /// motion regions are the picture's detected objects (boxes normalised 0..1); the frame
    /// processor's results are the grid of cells (CellSize pixels a side) with motion and the regions
    /// in cells.
    /// </summary>
    public class ChannelMotionDetection
    {
        /// <summary>Pixels per side of a cell of the frame processor's grid.</summary>
        public const int CellSize = 8;

        private readonly PluginRegistry _registry;
        private readonly Dictionary<Guid, VideoFilterBase> _filters = new Dictionary<Guid, VideoFilterBase>();
        private readonly HashSet<Guid> _reported = new HashSet<Guid>();

        public ChannelMotionDetection(PluginRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>Whether motion detection runs on the channel's pictures here.</summary>
        public bool Runs(SecChannel channel)
        {
            return channel.IsMotionDetectorEnabled && !channel.IsCamMDEnabled && FilterType() != null;
        }

        private Type FilterType() => _registry.VideoFilterTypes.FirstOrDefault(t => typeof(VideoFilterBase).IsAssignableFrom(t) && !t.IsAbstract);

        /// <summary>
        /// The frame as the channel's analysts get it: with the objects and the frame processor's
        /// results of the motion detection when it runs on the channel.
        /// </summary>
        public ChannelAnalysisFrame Analyse(SecChannel channel, DateTime time, ImageFrame picture)
        {
            if (picture == null || !Runs(channel))
                return new ChannelAnalysisFrame(channel.Id, time, picture, null);
            int width = picture.yWRJBfJAlO0(), height = picture.fieJBZUDgb3();
            VideoFilterBase filter;
            DetectionResult result;
            try
            {
                lock (_filters)
                    if (!_filters.TryGetValue(channel.Id, out filter))
                        _filters[channel.Id] = filter = CreateFilter(channel, width, height);
                if (filter == null)
                    return new ChannelAnalysisFrame(channel.Id, time, picture, null);
                lock (filter)
                    result = filter.DetectRegions(new TimestampedFrame(width, height, Packed(picture, width, height), null, time, false));
            }
            catch (Exception e)
            {
                // a filter that cannot be made (its native library missing) or fails: the channel goes on without motion results
                var error = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                lock (_filters)
                    _filters[channel.Id] = null;
                AppServices.Logger.GetLogger("Plugins").Error(error, $"Motion detection on channel {channel.Name} ({channel.Id}) stopped");
                return new ChannelAnalysisFrame(channel.Id, time, picture, null);
            }
            var regions = result?.Regions ?? new List<RegionSegment>();
            var objects = regions.Select(r => new Rect((double)r.GetLeft() / width, (double)r.GetTop() / height,
                (double)(r.GetRight() - r.GetLeft() + 1) / width, (double)(r.GetBottom() - r.GetTop() + 1) / height)).ToList();
            if (objects.Count > 0)
                lock (_reported)
                    if (_reported.Add(channel.Id))
                        AppServices.Logger.GetLogger("Plugins").Info($"Motion detection on channel {channel.Name} ({channel.Id}): first objects {string.Join("; ", objects)}");
            return new ChannelAnalysisFrame(channel.Id, time, picture, objects) { Processor = Processor(result, width, height) };
        }

        private VideoFilterBase CreateFilter(SecChannel channel, int width, int height)
        {
            var filter = (VideoFilterBase)Activator.CreateInstance(FilterType());
            var zones = channel.Zones != null && channel.Zones.Count > 0 ? channel.Zones : new List<MDZoneDef> { new MDZoneDef { MinObjWidth = channel.MinObjWidth, MinObjHeight = channel.MinObjHeight } };
            foreach (var zone in zones)
                filter.Zones.Add(new ImagePlane(Mask(zone), Math.Max(1, (int)Math.Round(zone.MinObjWidth * width * zone.MinObjHeight * height))));
            return filter;
        }

        /// <summary>The zone's cells as the filter's mask; the whole picture for a zone without a shape.</summary>
        private static byte[,] Mask(MDZoneDef zone)
        {
            if (zone.Cells == null || zone.Cells.Length == 0)
                return new byte[,] { { 1 } };
            var mask = new byte[zone.Cells.Length, zone.Cells[0].Length];
            for (int y = 0; y < mask.GetLength(0); y++)
                for (int x = 0; x < mask.GetLength(1); x++)
                    mask[y, x] = zone.Cells[y][x];
            return mask;
        }

        /// <summary>The picture's pixels without row padding.</summary>
        private static byte[] Packed(ImageFrame picture, int width, int height)
        {
            byte[] data = picture.R0yJBAGeUJZ();
            int stride = picture.vnVJB0quWTK();
            if (stride == width * 3)
                return data;
            var packed = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
                Buffer.BlockCopy(data, y * stride, packed, y * width * 3, width * 3);
            return packed;
        }

        /// <summary>The grid of cells with motion (1) and the regions in cells (their size in cells, their area in pixels).</summary>
        private static FrameProcessor Processor(DetectionResult result, int width, int height)
        {
            int columns = (width + CellSize - 1) / CellSize, rows = (height + CellSize - 1) / CellSize;
            var mask = new byte[rows, columns];
            var regions = new List<ProcessorRegion>();
            if (result != null)
            {
                for (int y = 0; y < result.Labels.GetLength(0); y++)
                    for (int x = 0; x < result.Labels.GetLength(1); x++)
                        if (result.Labels[y, x] != 0)
                            mask[y / CellSize, x / CellSize] = 1;
                foreach (var r in result.Regions)
                {
                    int left = r.GetLeft() / CellSize, top = r.GetTop() / CellSize, right = r.GetRight() / CellSize, bottom = r.GetBottom() / CellSize;
                    regions.Add(new ProcessorRegion(left, top, right, bottom, (right - left + 1) * (bottom - top + 1), r.GetArea()));
                }
            }
            return new FrameProcessor(columns, rows, mask, regions);
        }
    }
}
