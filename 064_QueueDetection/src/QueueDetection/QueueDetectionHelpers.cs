using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;
using NeuralInference;
using QueueCounter.Common;

// Helpers of 064's queue detection: log, time constants, debug switch, the
// zone settings mapping and count statistics, and the people detector on 065's PersonDetector.
namespace QueueDetection
{
    /// <summary>
    /// The queue detection log: lines go to the process's trace listeners under the log's name.
    /// </summary>
    internal class Log
    {
        private readonly string _name;

        public Log(string name)
        {
            _name = name;
        }

        public static Log Instance { get; } = new Log("QueueDetection");

        public void Info(string message) => Trace.WriteLine(message, _name);

        public void Exception(Exception exception, string message) => Trace.WriteLine(message + ": " + exception, _name);
    }

    internal static class TimeConstants
    {
        public static readonly TimeSpan OneSecond = TimeSpan.FromSeconds(1);
    }

    internal static class DebugHelper
    {
        /// <summary>
        /// Debug output is on when a file QUEUEDEBUG is in the working directory; its first line is the output folder.
        /// </summary>
        public static Tuple<bool, string> ReadDebugSettings()
        {
            if (!File.Exists("QUEUEDEBUG"))
                return new Tuple<bool, string>(false, string.Empty);
            var path = File.ReadAllLines("QUEUEDEBUG").FirstOrDefault();
            if (path != null)
                Directory.CreateDirectory(path);
            return new Tuple<bool, string>(true, path);
        }

        /// <summary>
        /// Appends one line per detection pass: time, channel, detection time and the boxes found.
        /// </summary>
        public static void LogDetectionResult(ChannelDescriptor channel, IReadOnlyList<DetectedPerson> persons, TimeSpan elapsed, string path)
        {
            var boxes = string.Join(" ", persons.Select(p => p.Box.ToString()));
            File.AppendAllText(Path.Combine(path, channel.GetId() + ".log"),
                $"{DateTime.Now:O} {channel.GetName()} {elapsed.TotalMilliseconds:F0} ms {persons.Count}: {boxes}{Environment.NewLine}");
        }
    }

    internal static class SettingsMapper
    {
        /// <summary>
        /// The share of a zone a person must cover to count, from the zone's sensitivity (higher sensitivity, lower share).
        /// </summary>
        public static float GetDetectionThreshold(Sensitivity sensitivity)
        {
            switch (sensitivity)
            {
                case Sensitivity.Minimum: return 0.7f;
                case Sensitivity.Low: return 0.6f;
                case Sensitivity.High: return 0.4f;
                case Sensitivity.Maximum: return 0.3f;
                default: return 0.5f;
            }
        }

        public static TimeSpan GetSmoothingWindow(SmoothingMode mode)
        {
            switch (mode)
            {
                case SmoothingMode.Interval10Sec: return TimeSpan.FromSeconds(10);
                case SmoothingMode.Interval15Sec: return TimeSpan.FromSeconds(15);
                case SmoothingMode.Interval30Sec: return TimeSpan.FromSeconds(30);
                case SmoothingMode.Interval60Sec: return TimeSpan.FromSeconds(60);
                default: return TimeSpan.Zero;
            }
        }
    }

    internal static class RectHelper
    {
        public static Rect GetBoundingRect(Point[] points)
        {
            if (points == null || points.Length == 0)
                return Rect.Empty;
            var rect = new Rect(points[0], points[0]);
            foreach (var point in points)
                rect.Union(point);
            return rect;
        }
    }

    internal static class CountStatistics
    {
        /// <summary>
        /// Drops the samples older than the period before the newest one (the newest is always kept).
        /// </summary>
        public static void TrimHistory(List<KeyValuePair<DateTime, int>> history, TimeSpan period)
        {
            var newest = history.Max(p => p.Key);
            history.RemoveAll(p => p.Key < newest - period);
        }

        /// <summary>
        /// Mean of the samples weighted by their order: the n-th oldest counts n times.
        /// </summary>
        public static double ComputeWeightedMean(List<int> values)
        {
            double sum = 0, weights = 0;
            for (var i = 0; i < values.Count; i++)
            {
                sum += values[i] * (i + 1);
                weights += i + 1;
            }
            return weights == 0 ? 0 : sum / weights;
        }
    }

    /// <summary>
    /// A person the detector found: its box in frame pixels, scaled by the channel's scale, and its score.
    /// </summary>
    internal sealed class DetectedPerson
    {
        public DetectedPerson(Rect box, float score)
        {
            Box = box;
            Score = score;
        }

        public Rect Box { get; }

        public float Score { get; }
    }

    internal sealed class ModelOptions
    {
        public ModelOptions(Guid modelId, ComputeDevice device)
        {
            ModelId = modelId;
            Device = device;
        }

        public Guid ModelId { get; }

        public ComputeDevice Device { get; }
    }

    internal sealed class ModelOptionsBuilder
    {
        private readonly Guid _modelId;
        private readonly bool _useGpu;

        public ModelOptionsBuilder(Guid modelId, bool useGpu)
        {
            _modelId = modelId;
            _useGpu = useGpu;
        }

        /// <summary>
        /// The engine's first device of the asked kind.
        /// </summary>
        public ModelOptions UseDefaultEnginConfiguration()
        {
            return new ModelOptions(_modelId, new ComputeDevice(_useGpu ? "GPU" : "CPU", 0, _useGpu ? DeviceType.GPU : DeviceType.CPU, false, 0));
        }
    }

    /// <summary>
    /// The people detector: 065's person detector on the model's device.
    /// </summary>
    internal sealed class Detector : IDisposable
    {
        private readonly PersonDetector _detector;
        private readonly float _threshold;

        public Detector(ModelOptions options, float threshold)
        {
            _threshold = threshold;
            try
            {
                _detector = new PersonDetector(options.Device, threshold);
                var status = _detector.Status();
                if ((status & (ModelInvokers.StatusCodes.NotFound | ModelInvokers.StatusCodes.InitializeFail)) != 0)
                    CreationStatus = status | ModelInvokers.StatusCodes.Error;
                else if (options.Device.Type() == DeviceType.GPU && (status & ModelInvokers.StatusCodes.GpuError) == 0)
                    CreationStatus = status | ModelInvokers.StatusCodes.GpuActive;
                else
                    CreationStatus = status;
            }
            catch (Exception)
            {
                CreationStatus = ModelInvokers.StatusCodes.InitializeFail | ModelInvokers.StatusCodes.Error;
            }
        }

        public ModelInvokers.StatusCodes CreationStatus { get; }

        public IReadOnlyList<DetectedPerson> Detect(PluginHost.ChannelType channel, float scale)
        {
            return _detector.DetectPersons(channel.Frame, _threshold)
                .Select(d => new DetectedPerson(new Rect(d.GetX() * scale, d.GetY() * scale, d.GetWidth() * scale, d.GetHeight() * scale), d.GetScore()))
                .ToList();
        }

        public void Dispose() => _detector?.Dispose();
    }
}
