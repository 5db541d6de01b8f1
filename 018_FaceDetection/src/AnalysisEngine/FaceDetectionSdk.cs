using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Analysis.Bricks;
using PluginContracts;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Services;
using Localization;
using Size = System.Drawing.Size;

// The host side of 018: the channel-component contract its face detector
// overrides (on the 029 analyst contract), the decoded frame with its time and channel, the
// frame processor's map, the channel host's services (configuration, frame resizer, video quality
// evaluator), the pooled output buffer, the face events, and the cascade classifier of
// Analysis.Bricks (066's CascadeClassifier) under the names the engine calls.
namespace PluginContracts
{
    /// <summary>
    /// A decoded channel frame: 24-bit BGR pixels, its time and its channel.
    /// </summary>
    internal class TimedFrame
    {
        private readonly ImageFrame _frame;
        private readonly DateTime _time;
        private readonly Guid _channelId;

        public TimedFrame(ImageFrame frame, DateTime time, Guid channelId)
        {
            _frame = frame;
            _time = time;
            _channelId = channelId;
        }

        public ImageFrame Frame => _frame;

        public int yWRJBfJAlO0() => _frame.yWRJBfJAlO0();

        public int fieJBZUDgb3() => _frame.fieJBZUDgb3();

        public int EpFJBByuYPU() => 24;

        public DateTime bVgJBiyYhJW() => _time;

        public Guid kokJBuaj3hK() => _channelId;
    }

    /// <summary>
    /// The frame processor's 8x8-cell map of the frame (non-zero cells are worth searching) and its regions.
    /// </summary>
    internal class FrameMap : FrameProcessor
    {
        public FrameMap(int columns, int rows, byte[,] mask, List<ProcessorRegion> regions)
            : base(columns, rows, mask, regions)
        {
        }
    }

    /// <summary>
    /// A per-channel component on the 029 analyst contract: configured from the channel's stored
    /// settings, fed the frame with the frame processor's map (the time it reaches it), its
    /// output settings resolved.
    /// </summary>
    internal abstract class ChannelComponentBase : VideoAnalyst
    {
        private Guid _channelId;
        private AnalystHost _host;

        public abstract TimeSpan PollInterval();

        public abstract void Configure(Guid channelId, AnalystHost hardware, AnalystInitialisation channelSettings);

        public abstract void ProcessFrame(TimedFrame coreFrame, FrameMap frame, AnalystOutput result);

        public abstract AnalystOutputConfiguration ResolveSettings(Guid channelId, AnalystOutputRequest context, AnalystOutputConfiguration settings);

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation)
        {
            _channelId = id;
            _host = host;
            Configure(id, host, initialisation);
        }

        public override void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output)
        {
            var core = new TimedFrame(frame, DateTime.Now, _channelId);
            AnalysisEngine.ChannelHostServices.c2d57t8VWdX(_host).SetCurrentFrame(core);
            var map = processor == null ? null : processor as FrameMap ??
                new FrameMap(processor.ColumnCount(), processor.RowCount(), processor.Mask, processor.Regions);
            ProcessFrame(core, map, output);
        }

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => ResolveSettings(id, request, output);
    }
}

namespace AnalysisEngine
{
    /// <summary>
    /// The channel host's services, one set per host: the video quality evaluator and the frame
    /// resizer (the system configuration is 029's ChannelHostConfiguration).
    /// </summary>
    internal static class ChannelHostServices
    {
        private class Services
        {
            public readonly VideoQualityEvaluator Evaluator = new VideoQualityEvaluator();
            public readonly FrameResizer Resizer = new FrameResizer();
        }

        private static readonly ConditionalWeakTable<AnalystHost, Services> All = new ConditionalWeakTable<AnalystHost, Services>();

        private static Services Get(AnalystHost host) => All.GetValue(host, h => new Services());

        public static VideoQualityEvaluator CrD57UxqY24(this AnalystHost host) => Get(host).Evaluator;

        public static FrameResizer c2d57t8VWdX(this AnalystHost host) => Get(host).Resizer;
    }

    /// <summary>
    /// A resized frame in a buffer; locking pins it for native readers.
    /// </summary>
    internal sealed class ResizedFrame : IDisposable
    {
        private readonly byte[] _data;

        public ResizedFrame(byte[] data, int width, int height, int stride)
        {
            _data = data;
            Width = width;
            Height = height;
            Stride = stride;
        }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public byte[] Data => _data;

        public FrameLock WRW5j8lw7JR() => new FrameLock(_data);

        public void Dispose()
        {
        }
    }

    internal sealed class FrameLock : IDisposable
    {
        private GCHandle _pin;

        public FrameLock(byte[] data)
        {
            _pin = GCHandle.Alloc(data, GCHandleType.Pinned);
        }

        public IntPtr H765jDvxfYb() => _pin.AddrOfPinnedObject();

        public void Dispose()
        {
            if (_pin.IsAllocated)
                _pin.Free();
        }
    }

    /// <summary>
    /// The channel's frame resizer: scales the channel's current frame (the one of the given
    /// time) to a size, into the given buffer (nearest pixel).
    /// </summary>
    internal sealed class FrameResizer
    {
        private TimedFrame _current;

        public void SetCurrentFrame(TimedFrame frame) => _current = frame;

        public ResizedFrame Resize(DateTime time, Size size, int stride, int bitsPerPixel, MemoryStream output)
        {
            var frame = _current;
            if (frame == null || frame.bVgJBiyYhJW() != time)
                throw new InvalidOperationException("No frame of " + time.ToString("O") + " on the channel");
            var source = frame.Frame;
            var bytes = bitsPerPixel / 8;
            var data = output.GetBuffer();
            for (var y = 0; y < size.Height; y++)
            {
                var sy = y * source.fieJBZUDgb3() / size.Height;
                for (var x = 0; x < size.Width; x++)
                {
                    var sx = x * source.yWRJBfJAlO0() / size.Width;
                    Buffer.BlockCopy(source.R0yJBAGeUJZ(), sy * source.vnVJB0quWTK() + sx * bytes, data, y * stride + x * bytes, bytes);
                }
            }
            return new ResizedFrame(data, size.Width, size.Height, stride);
        }
    }

    /// <summary>
    /// Tells whether a resized frame is good enough to search: its luma must not be noise, that
    /// is, neighbouring pixels differ on average by less than the quality allows.
    /// </summary>
    internal sealed class VideoQualityEvaluator
    {
        public bool IsSearchable(TimedFrame frame, ResizedFrame resized, ScaleQuality quality)
        {
            double sum = 0;
            long count = 0;
            for (var y = 0; y < resized.Height; y++)
            {
                for (var x = 1; x < resized.Width; x++)
                {
                    var i = y * resized.Stride + x * 3;
                    sum += Math.Abs(Luma(resized.Data, i) - Luma(resized.Data, i - 3));
                    count++;
                }
            }
            var allowed = quality == ScaleQuality.Low ? 60 : 40;
            return count == 0 || sum / count < allowed;
        }

        private static double Luma(byte[] data, int i) => 0.114 * data[i] + 0.587 * data[i + 1] + 0.299 * data[i + 2];
    }

    /// <summary>
    /// A frame region in grid cells, knowing the width (in cells) of the map it is on.
    /// </summary>
    internal sealed class MapRegion : ProcessorRegion
    {
        public MapRegion(ProcessorRegion region, int mapWidth)
            : base(region.GetLeft(), region.GetTop(), region.GetRight(), region.GetBottom(), region.GetSize(), region.GetArea())
        {
            MapWidth = mapWidth;
        }

        public int MapWidth { get; }
    }

    internal static class RegionExtensions
    {
        /// <summary>
        /// Width of the region in cells.
        /// </summary>
        public static int GetWidth(this ProcessorRegion region) => region.GetRight() - region.GetLeft() + 1;

        /// <summary>
        /// Height of the region in cells.
        /// </summary>
        public static int GetHeight(this ProcessorRegion region) => region.GetBottom() - region.GetTop() + 1;

        /// <summary>
        /// Cells in a row of the map the region is on.
        /// </summary>
        public static int GetMapWidth(this ProcessorRegion region) => (region as MapRegion)?.MapWidth ?? region.GetRight() + 1;
    }

    // The cascade classifier (066 CascadeClassifier) under the names the engine calls: initialised
    // with its options, then given the picture and the areas to search, answering the face boxes.

    internal struct ClassifierScore
    {
    }

    /// <summary>
    /// Classifier options.
    /// </summary>
    internal sealed class ClassifierOptions
    {
        public ClassificationOptions Options;
    }

    /// <summary>
    /// The classifier's configuration: scale step, threshold, preset and model file (kept pinned
    /// until released).
    /// </summary>
    internal sealed class ClassifierSettings
    {
        private GCHandle _path;
        private readonly ClassifierOptions _options;

        public unsafe ClassifierSettings(ClassifierScore score, float scaleStep, int threshold, ClassificationPreset preset, string modelPath)
        {
            _path = GCHandle.Alloc(System.Text.Encoding.UTF8.GetBytes(modelPath + "\0"), GCHandleType.Pinned);
            _options = new ClassifierOptions
            {
                Options = new ClassificationOptions { MinHeightRel = 0, MaxHeightRel = 1, ClassifierPreset = (int)preset, ClassifierPath = (byte*)_path.AddrOfPinnedObject() }
            };
        }

        public ClassifierOptions GetOptions() => _options;

        public void Release()
        {
            if (_path.IsAllocated)
                _path.Free();
        }
    }

    internal abstract class InitializableBlock<TOptions>
    {
        public abstract void Initialize(TOptions options);
    }

    internal abstract class ProcessorBlock<TOptions, TInput, TOutput> : InitializableBlock<TOptions>
    {
        public abstract TOutput Process(TInput input);

        public abstract void DisposeResult(TOutput output);
    }

    /// <summary>
    /// The picture to search (pinned pixels) with its time.
    /// </summary>
    internal sealed class SearchImage : IDisposable
    {
        public SearchImage(IntPtr pixels, int width, int height, int stride, ulong time)
        {
            Image = new SafeImage(pixels, width, height, stride);
        }

        public SafeImage Image { get; }

        public void Dispose() => Image.Dispose();
    }

    /// <summary>
    /// The areas to search, relative to the picture.
    /// </summary>
    internal sealed class SearchAreas : IDisposable
    {
        public SearchAreas(BoundingBox[] areas)
        {
            Areas = areas.Select(a => new RelRect { Pos = new RelPoint { X = a.Position.X, Y = a.Position.Y }, Size = new RelSize { Width = a.Extent.Width, Height = a.Extent.Height } }).ToArray();
        }

        public RelRect[] Areas { get; }

        public void Dispose()
        {
        }
    }

    internal class ClassifierInput
    {
        public SafeClassificationData Data { get; protected set; }
    }

    /// <summary>
    /// A classifier request: the picture and the areas to search.
    /// </summary>
    internal sealed class ClassifierRequest : ClassifierInput
    {
        public ClassifierRequest(SearchImage source, int index, SearchAreas areas)
        {
            Data = new SafeClassificationData(source.Image, areas.Areas);
        }
    }

    internal class ClassifierOutput
    {
        public SafeClassificationResult Result { get; protected set; }
    }

    internal struct DetectionItem
    {
        public BoundingBox Box;
    }

    /// <summary>
    /// The classifier's answer: the boxes found, relative to the searched area.
    /// </summary>
    internal sealed class ClassifierResult : ClassifierOutput
    {
        public ClassifierResult(SafeClassificationResult result)
        {
            Result = result;
        }

        public int GetCount() => Result.ResponsesCount;

        public DetectionItem GetItem(int i)
        {
            var rect = Result[i].Rect;
            return new DetectionItem
            {
                Box = new BoundingBox
                {
                    Position = new RelativePoint { X = rect.Pos.X, Y = rect.Pos.Y },
                    Extent = new RelativeSize { Width = rect.Size.Width, Height = rect.Size.Height }
                }
            };
        }
    }

    /// <summary>
    /// The face cascade classifier (066 CascadeClassifier, native Bricks.Invokators64).
    /// </summary>
    internal sealed class FaceCascadeClassifier : ProcessorBlock<ClassifierOptions, ClassifierInput, ClassifierOutput>, IDisposable
    {
        private readonly CascadeClassifier _classifier = new CascadeClassifier();

        public override void Initialize(ClassifierOptions options) => _classifier.Initialize(options.Options);

        public override ClassifierOutput Process(ClassifierInput input) => new ClassifierResult((SafeClassificationResult)_classifier.Process(input.Data));

        public override void DisposeResult(ClassifierOutput output)
        {
            _classifier.DisposeResult(output.Result);
        }

        public void Dispose() => _classifier.Dispose();
    }
}

namespace AnalysisEngine
{
    internal struct RelativePoint
    {
        public float X;

        public float Y;
    }

    internal struct RelativeSize
    {
        public float Width;

        public float Height;
    }

    /// <summary>
    /// A rectangle relative to a picture: its corner and size.
    /// </summary>
    internal struct BoundingBox
    {
        public RelativePoint Position;

        public RelativeSize Extent;
    }
}

namespace il5p2cZCjB7EDG6Bplqj
{
    /// <summary>
    /// The shared pool of output buffers.
    /// </summary>
    internal sealed class OutputBufferPool
    {
        private static readonly OutputBufferPool Pool = new OutputBufferPool();

        public static OutputBufferPool GetShared() => Pool;

        /// <summary>
        /// A buffer request of at most maxSize bytes, starting at size.
        /// </summary>
        public BufferRequest Request(int maxSize, int size) => new BufferRequest(maxSize, size);

        internal sealed class BufferRequest
        {
            private readonly int _maxSize;
            private readonly int _size;

            public BufferRequest(int maxSize, int size)
            {
                _maxSize = maxSize;
                _size = size;
            }

            /// <summary>
            /// The buffer, as a stream holding capacity bytes.
            /// </summary>
            public MemoryStream WEq57bPHiKh(int capacity)
            {
                var stream = new MemoryStream(Math.Min(Math.Max(capacity, _size), _maxSize));
                stream.SetLength(stream.Capacity);
                return stream;
            }
        }
    }
}

namespace LocalizedTexts.RruPXbWYmSVrGxZ76cYW
{
    internal static class FaceDetectionStrings
    {
        public static string PluginName() => LocalizationStore.Instance().GetString("Plugins.FaceDetection.PluginName");
    }
}

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// The faces found on a channel's frame, in one event (boxes relative to the frame).
    /// </summary>
    [Serializable]
    public class FacesDetectedResultsEvent : RawEvent
    {
        public FacesDetectedResultsEvent(Guid channelId, DateTime time, List<Rect> faces)
        {
            ChannelId = channelId;
            EventTime = time;
            Faces = faces;
        }

        public Guid ChannelId { get; }

        public List<Rect> Faces { get; }
    }
}
