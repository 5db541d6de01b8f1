// Written for 039: what the channel's analysis hands the interactive search per frame
// (AnalysisTypes), and the analytics engine it asks for detections and appearance features. Only the
// members 039 calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using ChannelAnalysts;

namespace AnalysisTypes
{
    /// <summary>A detection of a frame: its box (0..1 of the frame), the detector's class id and raw label.</summary>
    public class DetectionItem
    {
        private readonly Rect _rect;
        private readonly int _classId;
        private readonly string _rawLabel;

        public DetectionItem(Rect rect, int classId, string rawLabel)
        {
            _rect = rect;
            _classId = classId;
            _rawLabel = rawLabel ?? string.Empty;
        }

        public int GetClassId() => _classId;

        public string GetRawLabel() => _rawLabel;

        public static explicit operator Rect(DetectionItem item) => item._rect;
    }

    /// <summary>A detection mapped to an object class and subclass.</summary>
    public class DetectedObject
    {
        private readonly Rect _rect;
        private readonly PossibleClasses _objectClass;
        private readonly int _subType;

        public DetectedObject(Rect rect, PossibleClasses objectClass, int subType)
        {
            _rect = rect;
            _objectClass = objectClass;
            _subType = subType;
        }

        public Rect GetRect() => _rect;

        public PossibleClasses GetObjectClass() => _objectClass;

        public int GetSubType() => _subType;
    }

    /// <summary>An object the tracker follows without a detection in this frame.</summary>
    public class TrackedObject
    {
        private readonly Rect _rect;

        public TrackedObject(Guid key, Rect rect)
        {
            Key = key;
            _rect = rect;
        }

        public Guid Key { get; }

        public Rect ObjectRect() => _rect;
    }

    /// <summary>Extra per-detection values of the analysis (e.g. the age of a track).</summary>
    public class ObjectExtra
    {
        public uint Age;

        public uint Flags;
    }

    /// <summary>
    /// Detector labels and class ids: "person"/"human" is a person, "car", "truck", "bus", "vehicle" a
    /// vehicle (a label may carry its subclass after a colon, e.g. "vehicle:2"), other labels are
    /// miscellaneous objects and an empty label has no class. Class ids: 0 person, 1 vehicle, 2 other.
    /// </summary>
    public static class ClassMapper
    {
        public static Tuple<PossibleClasses, int> ParseRawLabel(string rawLabel)
        {
            var parts = (rawLabel ?? string.Empty).Split(':');
            var name = parts[0].Trim().ToLowerInvariant();
            int sub = 0;
            if (parts.Length > 1)
                int.TryParse(parts[1], out sub);
            if (name.Length == 0)
                return Tuple.Create(PossibleClasses.NoClass, sub);
            if (name == "person" || name == "human")
                return Tuple.Create(PossibleClasses.Human, sub);
            if (name == "car" || name == "truck" || name == "bus" || name == "vehicle")
                return Tuple.Create(PossibleClasses.Vehicle, sub);
            return Tuple.Create(PossibleClasses.Misc, sub);
        }

        public static DetectionClasses GetDetectionClass(PossibleClasses objectClass)
        {
            switch (objectClass)
            {
                case PossibleClasses.Human: return DetectionClasses.Person;
                case PossibleClasses.Vehicle: return DetectionClasses.Vehicle;
                case PossibleClasses.Misc: return DetectionClasses.Misc;
                default: return DetectionClasses.Nothing;
            }
        }

        public static Tuple<PossibleClasses, int> Map(int classId)
        {
            switch (classId)
            {
                case 0: return Tuple.Create(PossibleClasses.Human, 0);
                case 1: return Tuple.Create(PossibleClasses.Vehicle, (int)VehicleCategories.Car);
                case 2: return Tuple.Create(PossibleClasses.Misc, 0);
                default: return Tuple.Create(PossibleClasses.NoClass, 0);
            }
        }
    }

    /// <summary>
    /// One analysed frame: detections with their trajectories, person colours, appearance features,
    /// vehicle colour/category, distances and extras, the objects the tracker follows without a
    /// detection with their finished trajectories, and the analytics status.
    /// </summary>
    public class AnalysisFrame : FrameContext
    {
        private readonly List<DetectionItem> _objects;
        private readonly List<Trajectory> _currentTrajectories;
        private readonly Dictionary<DetectionItem, IReadOnlyList<ObjectColor>> _colors;
        private readonly Dictionary<DetectionItem, float[]> _features;
        private readonly Dictionary<DetectionItem, Tuple<ObjectColor, VehicleCategories>> _vehicleAttributes;
        private readonly Dictionary<DetectionItem, float[]> _distances;
        private readonly Dictionary<DetectionItem, ObjectExtra> _extras;
        private readonly List<TrackedObject> _additionalObjects;
        private readonly List<Trajectory> _finishedTrajectories;
        private readonly object _trackerClassesInfo;

        public AnalysisFrame(List<DetectionItem> objects, List<Trajectory> currentTrajectories,
            Dictionary<DetectionItem, IReadOnlyList<ObjectColor>> colors, Dictionary<DetectionItem, float[]> features,
            Dictionary<DetectionItem, Tuple<ObjectColor, VehicleCategories>> vehicleAttributes, Dictionary<DetectionItem, float[]> distances,
            Dictionary<DetectionItem, ObjectExtra> extras, List<TrackedObject> additionalObjects, List<Trajectory> finishedTrajectories,
            object trackerClassesInfo, AnalystStatusCodes analyticsStatus) : base(analyticsStatus)
        {
            _objects = objects ?? new List<DetectionItem>();
            _currentTrajectories = currentTrajectories ?? new List<Trajectory>();
            _colors = colors ?? new Dictionary<DetectionItem, IReadOnlyList<ObjectColor>>();
            _features = features ?? new Dictionary<DetectionItem, float[]>();
            _vehicleAttributes = vehicleAttributes ?? new Dictionary<DetectionItem, Tuple<ObjectColor, VehicleCategories>>();
            _distances = distances ?? new Dictionary<DetectionItem, float[]>();
            _extras = extras ?? new Dictionary<DetectionItem, ObjectExtra>();
            _additionalObjects = additionalObjects ?? new List<TrackedObject>();
            _finishedTrajectories = finishedTrajectories ?? new List<Trajectory>();
            _trackerClassesInfo = trackerClassesInfo;
        }

        public IReadOnlyList<DetectionItem> GetObjectsInfo() => _objects;

        public IReadOnlyList<DetectionItem> GetDetectedObjects() => _objects;

        public IReadOnlyList<Trajectory> GetCurrentTrajectories() => _currentTrajectories;

        public IReadOnlyList<Trajectory> GetFinishedTrajectories() => _finishedTrajectories;

        public Dictionary<DetectionItem, IReadOnlyList<ObjectColor>> GetColors() => _colors;

        public Dictionary<DetectionItem, float[]> GetFeatures() => _features;

        public Dictionary<DetectionItem, Tuple<ObjectColor, VehicleCategories>> GetVehicleAttributes() => _vehicleAttributes;

        public Dictionary<DetectionItem, float[]> GetDistances() => _distances;

        public Dictionary<DetectionItem, ObjectExtra> GetExtras() => _extras;

        public IReadOnlyList<TrackedObject> GetAdditionalObjectsInfo() => _additionalObjects;

        public object GetTrackerClassesInfo() => _trackerClassesInfo;

        // A person's colours and features, a vehicle's colour/category and features: one entry per detection.
        public Dictionary<DetectionItem, IReadOnlyList<ObjectColor>> GetHumanColors() => _colors;

        public Dictionary<DetectionItem, float[]> GetHumanIndex() => _features;

        public Dictionary<DetectionItem, Tuple<ObjectColor, VehicleCategories>> GetVehicleColor() => _vehicleAttributes;

        public Dictionary<DetectionItem, float[]> GetVehicleIndex() => _features;
    }

    /// <summary>
    /// The channel's analytics engine as the interactive search asks it: its options, detections on a
    /// picture, and appearance features/colours of a cropped object. The server's neural engine supplies it.
    /// </summary>
    public abstract class AnalyticsSource : SearchContext
    {
        public abstract InteractiveSearch.Common.DetectionAndTrackingOptions GetDetectionAndTrackingOptions();

        public abstract CommonTools.DetectionAndTracking.DetectionAndTrackingOptions GetTrackingOptions();

        public abstract IEnumerable<DetectionItem> Detect(FrameBuffer frame);

        public abstract float[] GetPersonFeatures(FrameBuffer crop);

        public abstract float[] GetVehicleFeatures(FrameBuffer crop);

        public abstract IEnumerable<ObjectColor> GetPersonColors(FrameBuffer crop);

        public abstract Tuple<ObjectColor, VehicleCategories> GetVehicleColorAndCategory(FrameBuffer crop, VehicleCategories category);
    }
}

namespace PluginTools
{
    internal static class OverlapCalculator
    {
        /// <summary>The area both boxes share, as a part of the smaller box (0 when apart or empty).</summary>
        public static double GetMinOverlapsArea(Rect first, Rect second)
        {
            var common = Rect.Intersect(first, second);
            double smaller = Math.Min(first.Width * first.Height, second.Width * second.Height);
            return common.IsEmpty || smaller <= 0 ? 0 : common.Width * common.Height / smaller;
        }
    }
}
