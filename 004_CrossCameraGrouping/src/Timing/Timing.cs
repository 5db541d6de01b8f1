// The cross-camera search engine's contracts ("Timing"), with
// the members 004 calls. MotionObjectIndexer reads serialized motion-object indexes back by their FormatId.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.NewArchive;

namespace Timing
{
    /// <summary>The server's archive as the interactive search reads it.</summary>
    public interface IArchive
    {
        /// <summary>Time up to which the archive holds moving objects not yet in the object database; null if none.</summary>
        DateTime? oA95r8fLJIi();

        bool GetArchiveInfo(bool withChannels, ArchiveChannelType channelType, out ArchiveServerInfo info);

        int SearchSecondaryData(List<Guid> channels, InteractiveSearchParams searchParams, ArchiveTypes archiveType, ref List<FramePartLink> frameParts);

        int SearchTrackFrameParts(List<Guid> channels, InteractiveSearchParams searchParams, ArchiveTypes archiveType, out List<FramePartLink> frameParts);
    }

    public interface IFrame
    {
        Guid GetSourceId();

        DateTime GetTimestamp();

        Rect GetPosition();
    }

    public interface IFrameSource
    {
        MotionObjectIndex GetMotionObjectIndex();

        double GetDistance();

        string GetGroupLabel();
    }

    /// <summary>A moving object in a frame of the archive.</summary>
    [Serializable]
    public class MotionObjectFrame
    {
        public Guid SourceId;

        public DateTime Time;

        public Rect Position;
    }

    /// <summary>
    /// The index formats known to the server (each plug-in registers its own): reads serialized
    /// index data back into an index of the format named by its first 16 bytes.
    /// </summary>
    public class MotionObjectIndexer
    {
        private static readonly MotionObjectIndexer Instance = new MotionObjectIndexer();

        private readonly Dictionary<Guid, Type> _types = new Dictionary<Guid, Type>();

        public static MotionObjectIndexer WUj0NMvqJe() => Instance;

        public void Register(Type indexType)
        {
            var index = (MotionObjectIndex)Activator.CreateInstance(indexType, true);
            lock (_types)
                _types[index.FormatId] = indexType;
        }

        /// <summary>The index of the data, or null when the data is short, of an unknown format or damaged.</summary>
        public MotionObjectIndex eZwH2ugZyo(byte[] data)
        {
            if (data == null || data.Length <= 16)
                return null;
            Type type;
            lock (_types)
                if (!_types.TryGetValue(new Guid(data.AsSpanCopy(16)), out type))
                    return null;
            var index = (MotionObjectIndex)Activator.CreateInstance(type, true);
            return index.Deserialize(data) ? index : null;
        }
    }

    internal static class ByteArrayCopy
    {
        public static byte[] AsSpanCopy(this byte[] data, int count)
        {
            var copy = new byte[count];
            Array.Copy(data, copy, count);
            return copy;
        }
    }

    /// <summary>
    /// Time tolerances of the grouping of found objects: a pause that splits one camera's objects into
    /// separate passes (PassSplitPause), the longest gap inside one track (MaxTrackGap), and the least
    /// spacing of a group's representatives (RepresentativeSpacing).
    /// </summary>
    public static class SearchTimeTolerance
    {
        public static readonly TimeSpan PassSplitPause = TimeSpan.FromSeconds(2);

        public static readonly TimeSpan MaxTrackGap = TimeSpan.FromSeconds(1);

        public static readonly TimeSpan RepresentativeSpacing = TimeSpan.FromSeconds(5);
    }

    /// <summary>Camera-to-camera travel times from the site plans.</summary>
    public interface IDetectionFactory
    {
        void Initialize(List<Plan> config);

        SortedList<Guid, DateTime> GetArrivalTimes(List<Tuple<Guid, DateTime>> idAndTimes);

        SortedList<Guid, TimeSpan> GetTravelTimes(Guid fromChannelId, DateTime dt);
    }

    public interface ITrackInfoFactory
    {
        TrackInfo CreateTrackInfo(MotionObjectIndex index, double similarity);
    }

    public interface IClassificationFactory
    {
        void SelectIndexes(List<IndexatorPattern> patterns, ref List<MotionObjectIndex> selected);
    }

    /// <summary>The analysis factories of the interactive search (the one service the module registers).</summary>
    public interface IAnalyseSystemFabric
    {
        IDetectionFactory GetDetectionFactory();

        ITrackInfoFactory GetTrackerFactory();

        IClassificationFactory GetClassificationFactory();
    }

    /// <summary>What a found track shows: class names, whether the class is known, class, colours, regions, similarity.</summary>
    public class TrackInfo
    {
        public Dictionary<int, string> ClassNames;

        public bool IsClassKnown;

        public PossibleClasses ObjectClass;

        public List<Color> Colors;

        public List<TrackRegion> Regions;

        public double Similarity;
    }

    public class TrackRegion
    {
        public DateTime Time;

        public Rect Region;
    }

    /// <summary>One observation of a tracked object: box, time and index.</summary>
    public class TrackSample
    {
        public RectangleF Box;

        public DateTime Time;

        public MotionObjectIndex Index;
    }

    /// <summary>A site plan: its cameras and its links to other plans, in plan units (ScaleFactor 4 = 1 unit per pixel).</summary>
    public class Plan
    {
        public Guid Id;

        public double ScaleFactor = 4;

        public List<PlanCamera> cameras = new List<PlanCamera>();

        public List<PlanLink> coord_links = new List<PlanLink>();
    }

    public class PlanCamera
    {
        public Guid channel_id;

        public double abscissa;

        public double ordinata;
    }

    /// <summary>A passage to another plan: where it is on this plan, its partner link (id2) on the target plan and its walk time in minutes.</summary>
    public class PlanLink
    {
        public Guid id;

        public Guid id2;

        public Guid target_plan;

        public double abscissa;

        public double ordinata;

        public double distance;
    }
}
