using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Abstractions;
using AnalyseTools.Entities;
using AppServices;
using IDetectionOptionsProvider = ColorTools.IDetectionOptionsProvider;
using DetectionTrackingBaseAnalyst;
using PluginContracts;
using Gardalor.Common;
using Gardalor.PluginHosting;
using Gardalor.Services;
using Gardalor.Util;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The detection and tracking analysts (BaseVideoAnalyst, e.g. 075's module 8D265EBF): one per
    /// channel, started with the channel's motion-detection zones and the settings of the analysts
    /// that depend on it (its own stored setting when the channel keeps one, else the stored settings
    /// of the channel's other analysts that ask for detection and tracking options), then given each
    /// decoded picture with the channel's frame rate. Its result of each picture goes to the analysts
    /// of its module (AnalystModuleOutputs under the analyst's Guid), which use its detections and
    /// trajectories.
    /// </summary>
    public class DetectionTrackingAnalysts : IAnalystKind
    {
        public bool Takes(Type analystType) => typeof(BaseVideoAnalyst).IsAssignableFrom(analystType);

        public IAnalystSession Start(Type analystType, AnalystChannelSetting setting, PluginEventSink sink, PluginRegistry registry)
        {
            var analyst = (BaseVideoAnalyst)Activator.CreateInstance(analystType, true);
            var environment = new PluginEnvironment();
            if (setting.Channel?.Zones != null)
                environment.channelSettings.mdZones.AddRange(setting.Channel.Zones);
            environment.pluginSettings.channelSpecificSettings = DependentSettings(setting);
            analyst.Initialize(setting.ChannelId, new ToolSet(), environment);
            return new Session(analyst, setting.ChannelId, analystType.GUID, analystType.Name);
        }

        private static object DependentSettings(AnalystChannelSetting setting)
        {
            var own = setting.ReadSettings();
            if (own != null)
                return own;
            var dependents = new List<object>();
            var channel = setting.Channel;
            if (channel == null)
                return dependents;
            foreach (var analystId in channel.AttachedAnalysts.Where(id => id != setting.AnalystId))
            {
                if (!channel.AnalystsSettings.TryGetValue(analystId, out var stored) || stored == null)
                    continue;
                try
                {
                    if (SerializationHelper.Deserialize(stored) is IDetectionOptionsProvider options)
                        dependents.Add(options);
                }
                catch (Exception e)
                {
                    AppServices.Logger.GetLogger("Plugins").Warn(e, $"Settings of analyst {analystId} on channel {channel.Id} are not readable here");
                }
            }
            return dependents;
        }

        private class Session : IAnalystSession
        {
            private const int FramesForRate = 10;

            private readonly ComponentLogger _log = AppServices.Logger.GetLogger("Plugins");
            private readonly BaseVideoAnalyst _analyst;
            private readonly Guid _channelId;
            private readonly Guid _moduleId;
            private readonly string _name;
            private readonly Queue<DateTime> _times = new Queue<DateTime>();
            private bool _resultLogged;

            public Session(BaseVideoAnalyst analyst, Guid channelId, Guid moduleId, string name)
            {
                _analyst = analyst;
                _channelId = channelId;
                _moduleId = moduleId;
                _name = name;
            }

            public bool IsAsynchronous => true;

            public void OnFrame(ChannelAnalysisFrame frame)
            {
                if (frame.Image == null)
                    return;
                var picture = frame.Image;
                var image = new ImageData(picture.yWRJBfJAlO0(), picture.fieJBZUDgb3(), picture.R0yJBAGeUJZ(), frame.Time, 24, picture.vnVJB0quWTK());
                IVideoAnalystBaseData result;
                lock (AnalystModuleOutputs.Gate(_channelId, _moduleId))
                {
                    result = _analyst.Process(image, MotionMap(frame), FrameRate(frame.Time));
                    AnalystModuleOutputs.Publish(_channelId, _moduleId, result);
                }
                if (!_resultLogged)
                {
                    _resultLogged = true;
                    _log.Info(result != null ? $"Analyst {_name} gives its results on channel {_channelId}" : $"Analyst {_name} gives no result on channel {_channelId} (disabled)");
                }
            }

            /// <summary>
            /// The frame's moving objects (the boxes of its detected objects, in the cells of the frame
            /// processor's grid, or of a 32x24 grid without one) with their map of cells (object number,
            /// 0 = none); null when the frame has no objects.
            /// </summary>
            private static FrameMetadata MotionMap(ChannelAnalysisFrame frame)
            {
                if (frame.Objects.Count == 0)
                    return null;
                int columns = frame.Processor?.ColumnCount() ?? 32, rows = frame.Processor?.RowCount() ?? 24;
                var map = new short[rows, columns];
                var objects = new List<MotionObject>();
                foreach (var box in frame.Objects)
                {
                    var xs = new List<short>();
                    var ys = new List<short>();
                    int left = Math.Max(0, (int)(box.X * columns)), right = Math.Min(columns - 1, (int)Math.Ceiling(box.Right * columns) - 1);
                    int top = Math.Max(0, (int)(box.Y * rows)), bottom = Math.Min(rows - 1, (int)Math.Ceiling(box.Bottom * rows) - 1);
                    for (int y = top; y <= bottom; y++)
                        for (int x = left; x <= right; x++)
                        {
                            xs.Add((short)x);
                            ys.Add((short)y);
                            map[y, x] = (short)(objects.Count + 1);
                        }
                    if (xs.Count > 0)
                        objects.Add(new MotionObject(xs.ToArray(), ys.ToArray(), (short)columns, (short)rows));
                }
                return new FrameMetadata(map, objects);
            }

            /// <summary>
            /// Frames per second over the last frames' times (0 until two frames came).
            /// </summary>
            private double FrameRate(DateTime time)
            {
                _times.Enqueue(time);
                if (_times.Count > FramesForRate)
                    _times.Dequeue();
                var span = (time - _times.Peek()).TotalSeconds;
                return span > 0 ? (_times.Count - 1) / span : 0;
            }

            public void Dispose()
            {
                AnalystModuleOutputs.Remove(_channelId, _moduleId);
                _analyst.Dispose();
            }
        }

        private class ToolSet : IPluginAnalystToolSet
        {
            public IImageResizer ImageResizer { get; } = new PictureResizer();
        }

        /// <summary>
        /// Scales pictures for the analysts (bilinear, any bytes per pixel).
        /// </summary>
        internal class PictureResizer : IImageResizer
        {
            public ImageData ScaleImage(ImageData image, Size size, ScaleQuality quality) => ImageData.From(Resize(image, size, quality));

            public FrameData Resize(FrameData source, Size size, ScaleQuality quality)
            {
                var result = new FrameData(size.Width, size.Height, source.GetTimestamp(), source.GetBitsPerPixel(), 0);
                int bpp = source.GetBitsPerPixel() / 8, width = source.GetWidth(), height = source.GetHeight(), stride = source.GetStride();
                var from = source.GetPixelData();
                var to = result.GetPixelData();
                for (int y = 0; y < size.Height; y++)
                {
                    double sy = Math.Max(0, (y + 0.5) * height / size.Height - 0.5);
                    int y0 = Math.Min((int)sy, height - 1), y1 = Math.Min(y0 + 1, height - 1);
                    double fy = sy - y0;
                    for (int x = 0; x < size.Width; x++)
                    {
                        double sx = Math.Max(0, (x + 0.5) * width / size.Width - 0.5);
                        int x0 = Math.Min((int)sx, width - 1), x1 = Math.Min(x0 + 1, width - 1);
                        double fx = sx - x0;
                        for (int c = 0; c < bpp; c++)
                        {
                            double top = from[y0 * stride + x0 * bpp + c] * (1 - fx) + from[y0 * stride + x1 * bpp + c] * fx;
                            double bottom = from[y1 * stride + x0 * bpp + c] * (1 - fx) + from[y1 * stride + x1 * bpp + c] * fx;
                            to[y * result.GetStride() + x * bpp + c] = (byte)Math.Round(top * (1 - fy) + bottom * fy);
                        }
                    }
                }
                return result;
            }

            public void Scale(byte[] source, ref byte[] destination, int sourceWidth, int sourceHeight, int sourceStride, int destinationWidth, int destinationHeight, int destinationStride, ref int destinationLength, ScaleQuality quality) => throw new NotSupportedException();

            public bool Scale(IVideoFrame source, IVideoFrame destination, ScaleQuality quality) => throw new NotSupportedException();

            public bool Scale(FrameData source, IVideoFrame destination, ScaleQuality quality) => throw new NotSupportedException();

            public bool IsRegionChanged(IVideoFrame previous, IVideoFrame current, System.Windows.Rect region) => throw new NotSupportedException();

            public FrameData Translate(FrameData source, int offsetX, int offsetY) => throw new NotSupportedException();

            public FrameData Zoom(FrameData source, double factor) => throw new NotSupportedException();
        }
    }
}
