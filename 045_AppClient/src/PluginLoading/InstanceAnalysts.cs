using System;
using System.Linq;
using Capture;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The raw-frame analysts (Capture.PluginInstance): one per channel, started with the channel's
    /// stored settings, then given each decoded picture at analysis size (AnalysisWidth wide, the
    /// picture's aspect kept), its motion grid at the same size (the frame processor's grid of
    /// cells with motion; none when no frame processor ran) and the learnt background: the picture averaged
    /// over BackgroundSeconds where nothing moves.
    /// </summary>
    public class InstanceAnalysts : IAnalystKind
    {
        public const int AnalysisWidth = 160;

        public const double BackgroundSeconds = 60;

        public bool Takes(Type analystType) => typeof(PluginInstance).IsAssignableFrom(analystType);

        public IAnalystSession Start(Type analystType, AnalystChannelSetting setting, PluginEventSink sink, PluginRegistry registry)
        {
            var analyst = (PluginInstance)Activator.CreateInstance(analystType, true);
            var channelId = setting.ChannelId;
            analyst.EventProduced = (rawEvent, alarm) => sink(channelId, rawEvent, alarm);
            var parameters = new ChnAnalyticParams { DetectionSensorParams = setting.ReadSettings() };
            analyst.StartSession(channelId, parameters, new PluginInitParams(parameters));
            return new Session(analyst);
        }

        private class Session : IAnalystSession
        {
            private readonly PluginInstance _analyst;
            private float[] _background;
            private DateTime _backgroundTime;

            public Session(PluginInstance analyst)
            {
                _analyst = analyst;
            }

            public bool IsAsynchronous => true;

            public void OnFrame(ChannelAnalysisFrame frame)
            {
                if (frame.Image == null)
                    return;
                int width = AnalysisWidth;
                int height = Math.Max(1, frame.Image.fieJBZUDgb3() * width / frame.Image.yWRJBfJAlO0());
                var picture = Scale(frame.Image, width, height);
                var grid = frame.Processor == null ? null : MotionCells(frame.Processor, width, height);
                var background = Learn(picture, grid, frame.Time);
                var data = new FrameData
                {
                    Header = new FrameHeader(width, height, background, frame.Time, 24, width * 3),
                    Mask = Enumerable.Repeat(true, width * height).ToArray()
                };
                _analyst.ProcessFrame(new FrameHeader(width, height, picture, frame.Time, 24, width * 3), grid == null ? null : new MotionGrid(grid), data);
            }

            /// <summary>
            /// The picture's mean over each analysis pixel's area (24-bit BGR, rows width * 3 bytes).
            /// </summary>
            private static byte[] Scale(PluginContracts.ImageFrame image, int width, int height)
            {
                int sw = image.yWRJBfJAlO0(), sh = image.fieJBZUDgb3(), stride = image.vnVJB0quWTK();
                var src = image.R0yJBAGeUJZ();
                var dst = new byte[width * height * 3];
                for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int x0 = x * sw / width, x1 = Math.Max(x0 + 1, (x + 1) * sw / width);
                    int y0 = y * sh / height, y1 = Math.Max(y0 + 1, (y + 1) * sh / height);
                    for (int c = 0; c < 3; c++)
                    {
                        int sum = 0;
                        for (int sy = y0; sy < y1; sy++)
                        for (int sx = x0; sx < x1; sx++)
                            sum += src[sy * stride + sx * 3 + c];
                        dst[(y * width + x) * 3 + c] = (byte)(sum / ((x1 - x0) * (y1 - y0)));
                    }
                }
                return dst;
            }

            /// <summary>
            /// The frame processor's grid (1 where there was motion) at analysis size.
            /// </summary>
            private static byte[,] MotionCells(PluginContracts.FrameProcessor processor, int width, int height)
            {
                var cells = new byte[height, width];
                int columns = processor.ColumnCount(), rows = processor.RowCount();
                for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    cells[y, x] = processor.Mask[y * rows / height, x * columns / width];
                return cells;
            }

            /// <summary>
            /// The first picture seeds the background; after that each still pixel moves towards
            /// the picture by the time passed over BackgroundSeconds.
            /// </summary>
            private byte[] Learn(byte[] picture, byte[,] motion, DateTime time)
            {
                int width = AnalysisWidth;
                if (_background == null || _background.Length != picture.Length)
                {
                    _background = picture.Select(b => (float)b).ToArray();
                    _backgroundTime = time;
                }
                float rate = (float)Math.Min(1.0, Math.Max(0.0, (time - _backgroundTime).TotalSeconds / BackgroundSeconds));
                _backgroundTime = time;
                for (int i = 0; i < picture.Length; i++)
                {
                    int pixel = i / 3;
                    if (motion == null || motion[pixel / width, pixel % width] == 0)
                        _background[i] += (picture[i] - _background[i]) * rate;
                }
                return _background.Select(v => (byte)Math.Round(v)).ToArray();
            }

            public void Dispose() => _analyst.Dispose();
        }
    }
}
