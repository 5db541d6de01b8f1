using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;
using CommonTools.Algorithms.Tracking;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Analysis.VideoAnalysts;
using AnalyseTools.NeuralNetworks;
using NeuralInference;

// What 052 calls from its host: the trajectory-analyst contract it overrides (on the
// 029 analyst contract), the tracking output it reads, its module host, the label/class map, the
// neural-network checks and the geometry it calls.
namespace PluginContracts
{
    /// <summary>
    /// A channel frame with its time.
    /// </summary>
    internal class TimedFrame
    {
        private readonly ImageFrame _frame;
        private readonly DateTime _time;

        public TimedFrame(ImageFrame frame, DateTime time)
        {
            _frame = frame;
            _time = time;
        }

        public ImageFrame Frame => _frame;

        public DateTime bVgJBiyYhJW() => _time;
    }

    /// <summary>
    /// The channel's analyst container (the other analysts the channel runs).
    /// </summary>
    internal class AnalystContainer
    {
    }

    /// <summary>
    /// The output a trajectory analyst gets for a frame: the detection/tracking module's status and frame rate.
    /// </summary>
    internal class TrackingOutput : AnalystOutput
    {
        private readonly AnalystStatusCodes _status;
        private readonly double _fps;

        public TrackingOutput(AnalystStatusCodes status, double fps)
        {
            _status = status;
            _fps = fps;
        }

        public AnalystStatusCodes GetStatus() => _status;

        public double GetFps() => _fps;
    }

    /// <summary>
    /// An analyst working on the trajectories of the detection and tracking module, on the 029
    /// analyst contract: the host's initialisation configures the channel, a frame whose output
    /// (or the module's newest result on the channel) carries trajectories is processed with its
    /// time (the time it reaches the analyst).
    /// </summary>
    internal abstract class TrajectoryAnalystBase : VideoAnalyst
    {
        public abstract Guid GetModuleId();

        public abstract VAPixelFormat GetPixelFormat();

        public abstract bool ShouldProcessEveryFrame();

        public abstract bool IsExclusive();

        public abstract TimeSpan GetFrameInterval();

        public abstract void ConfigureChannel(Guid framesSourceId, AnalystHost config, AnalystInitialisation typedConfig, AnalystContainer container);

        public abstract void ProcessTrajectories(TimedFrame channel, FrameProcessor tracker, TrackingOutput output);

        public abstract object GetHealthStatus();

        private Guid _channelId;
        private long _moduleOutputTaken;

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation)
        {
            _channelId = id;
            ConfigureChannel(id, host, initialisation, new AnalystContainer());
        }

        public override void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output)
        {
            if (output is TrackingOutput given)
            {
                ProcessTrajectories(new TimedFrame(frame, DateTime.Now), processor, given);
                return;
            }
            // The detection and tracking module's newest result on the channel not yet processed (its
            // analyst runs beside this one), as the tracking output; a frame without a new result is
            // skipped.
            AnalystModuleOutputs.UseNewer<DetectionTrackingBaseAnalyst.DetectionAndTrackingBaseData>(_channelId, GetModuleId(), ref _moduleOutputTaken, data =>
            {
                if (data != null)
                    ProcessTrajectories(new TimedFrame(frame, DateTime.Now), processor, new ChannelAnalysts.DetectionTrackingOutput(data.BaseAnalystStatus, data.Fps, data.Trajectories, data.MotionObjectTrajectories));
            });
        }

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => output;
    }
}

namespace ChannelAnalysts
{
    /// <summary>
    /// The detection and tracking module's output for a frame: the neural-network trajectories
    /// (advanced tracking) and the motion trajectories.
    /// </summary>
    internal class DetectionTrackingOutput : PluginContracts.TrackingOutput
    {
        private readonly IReadOnlyList<Trajectory> _detected;
        private readonly IReadOnlyList<Trajectory> _motion;

        public DetectionTrackingOutput(AnalystStatusCodes status, double fps, IReadOnlyList<Trajectory> detected, IReadOnlyList<Trajectory> motion)
            : base(status, fps)
        {
            _detected = detected;
            _motion = motion;
        }

        public IReadOnlyList<Trajectory> GetDetectedTrajectories() => _detected;

        public IReadOnlyList<Trajectory> GetMotionTrajectories() => _motion;
    }
}

namespace Tracking.Server.Host
{
    /// <summary>
    /// The tracking module's host: kept from the plug-in's Initialize, with its log.
    /// </summary>
    internal static class TrackingModuleHost
    {
        private static PluginContracts.IPluginRegistrar _host;
        private static ModuleLog _log;

        public static void Initialize(PluginContracts.IPluginRegistrar host)
        {
            _host = host;
            _log = new ModuleLog(PluginContracts.PluginHostServiceExtensions.GetLogFactory(host).GetLog("Tracking"));
        }

        public static PluginContracts.IPluginRegistrar GetHost() => _host;

        public static ModuleLog GetLog() => _log;
    }

    /// <summary>
    /// The module's named log of its host.
    /// </summary>
    internal class ModuleLog
    {
        private readonly PluginContracts.PluginNamedLog _log;

        public ModuleLog(PluginContracts.PluginNamedLog log)
        {
            _log = log;
        }

        public void f9y57Vlv7Ml(Exception exception, string message) => PluginContracts.PluginLogMethods.f9y57Vlv7Ml(_log, exception, message);
    }

    /// <summary>
    /// Marks an analyst of the tracking module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class TrackingAnalystAttribute : Attribute
    {
    }
}

namespace NeuralDetection
{
    /// <summary>
    /// The detector's labels and the classes they stand for: persons, vehicles by kind, other objects.
    /// </summary>
    internal static class DetectionLabels
    {
        private static readonly Dictionary<string, Tuple<PossibleClasses, int>> Labels = new Dictionary<string, Tuple<PossibleClasses, int>>
        {
            { "person", Tuple.Create(PossibleClasses.Human, 0) },
            { "car", Tuple.Create(PossibleClasses.Vehicle, (int)DetectionSubClasses.Car) },
            { "bus", Tuple.Create(PossibleClasses.Vehicle, (int)DetectionSubClasses.Bus) },
            { "truck", Tuple.Create(PossibleClasses.Vehicle, (int)DetectionSubClasses.Truck) },
            { "train", Tuple.Create(PossibleClasses.Vehicle, (int)DetectionSubClasses.Train) },
            { "motorbike", Tuple.Create(PossibleClasses.Vehicle, (int)DetectionSubClasses.Motorbike) },
            { "large_truck", Tuple.Create(PossibleClasses.Vehicle, (int)DetectionSubClasses.LargeTruck) },
        };

        /// <summary>
        /// The labels of the classes (persons; vehicles of the subclasses, all when none is named).
        /// </summary>
        public static HashSet<string> GetLabels(DetectionClasses classes, DetectionSubClasses subClasses)
        {
            var labels = new HashSet<string>();
            foreach (var label in Labels)
            {
                var mainClass = ToDetectionClass(label.Value.Item1);
                if ((classes & mainClass) == 0)
                    continue;
                var vehicleKinds = subClasses & DetectionSubClasses.All;
                if (mainClass == DetectionClasses.Vehicle && vehicleKinds != 0 && ((int)vehicleKinds & label.Value.Item2) == 0)
                    continue;
                labels.Add(label.Key);
            }
            return labels;
        }

        /// <summary>
        /// The class and subclass of a label; an unknown label is of no class.
        /// </summary>
        public static Tuple<PossibleClasses, int> GetClass(string label)
        {
            return label != null && Labels.TryGetValue(label, out var value) ? value : Tuple.Create(PossibleClasses.NoClass, 0);
        }

        public static DetectionClasses ToDetectionClass(PossibleClasses possibleClass)
        {
            switch (possibleClass)
            {
                case PossibleClasses.Human: return DetectionClasses.Person;
                case PossibleClasses.Vehicle: return DetectionClasses.Vehicle;
                case PossibleClasses.Misc: return DetectionClasses.Misc;
                default: return DetectionClasses.Nothing;
            }
        }
    }

    internal static class NeuralNetworkModules
    {
        /// <summary>
        /// Whether the neural network's module is installed.
        /// </summary>
        public static bool IsInstalled(Guid networkId) => FrameworkLocator.FindLibraryPath(networkId) != null;
    }

    /// <summary>
    /// The device a neural network runs on.
    /// </summary>
    internal class NetworkDeviceSelector
    {
        private readonly Guid _networkId;
        private readonly bool _preferGpu;

        public NetworkDeviceSelector(Guid networkId, bool preferGpu)
        {
            _networkId = networkId;
            _preferGpu = preferGpu;
        }

        public DeviceInfo GetDevice()
        {
            var gpu = _preferGpu && NeuralNetworkModules.IsInstalled(_networkId) && FrameworkLocator.GetFramework() == FrameworkType.TensorRT;
            return new DeviceInfo(gpu ? DeviceType.GPU : DeviceType.CPU);
        }

        internal class DeviceInfo
        {
            private readonly DeviceType _type;

            public DeviceInfo(DeviceType type)
            {
                _type = type;
            }

            public DeviceType GetDeviceType() => _type;
        }
    }
}

namespace PluginTools
{
    internal static class PolygonMath
    {
        /// <summary>
        /// Whether the point lies inside the polygon (even-odd rule).
        /// </summary>
        public static bool IsInsidePolygon(Point point, IReadOnlyList<Point> polygon)
        {
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                if ((polygon[i].Y > point.Y) != (polygon[j].Y > point.Y) &&
                    point.X < (polygon[j].X - polygon[i].X) * (point.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Whether the segment from a to b crosses the line from start to end: 0 when it does not,
        /// otherwise 1 when it crosses from the line's left to its right (as seen from start to
        /// end, y down), -1 the other way.
        /// </summary>
        public static int CrossingDirection(Point a, Point b, Point start, Point end)
        {
            double Side(Point p) => (end.X - start.X) * (p.Y - start.Y) - (end.Y - start.Y) * (p.X - start.X);
            double Cross(Point p, Point q, Point r) => (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
            var sideA = Side(a);
            var sideB = Side(b);
            if (sideA == 0 || sideB == 0 || Math.Sign(sideA) == Math.Sign(sideB))
                return 0;
            if (Math.Sign(Cross(a, b, start)) == Math.Sign(Cross(a, b, end)))
                return 0;
            return sideA < 0 ? 1 : -1;
        }
    }
}
