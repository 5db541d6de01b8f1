using System;
using System.Collections.Generic;
using System.Linq;
using FaceRecognition;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using FaceRecognition.Events;
using FaceRecognitionSupport;
using FaceIndex = Gardalor.Analysis.PlatformExtensions.FaceEngineIndex;

namespace FaceStorage
{
    /// <summary>
    /// The visitor report over the archive (the engine's IFaceRecognitionEngine.CreateReportBuilder
    /// hands it out). Reads the face events (FaceDetectedNotifyEvent) of the command's channels one time
    /// step at a time, with the report's gender, age and emotion filters in the archive query
    /// (FaceReportQueryBuilder.AddDemographicFilters), and counts per step the visitors and the unique
    /// visitors (a recognised person by its face id, an unknown face by its index: faces at least as
    /// alike as the engine's threshold are one visitor), with the gender, age and emotion breakdowns
    /// over the whole range. When groups are selected, only faces like one of the selected groups'
    /// persons (the indexes the command handler passes) count. A command with the stop flag stops the
    /// running build of its report id; a second build command for a running id answers its progress.
    /// </summary>
    public sealed class VisitorReportBuilder : IVisitorReportBuilder
    {
        private const int PageSize = 10000;
        private static readonly SelectedAgeRangeUpperValue[] AgeRanges =
        {
            SelectedAgeRangeUpperValue.Young, SelectedAgeRangeUpperValue.Adult,
            SelectedAgeRangeUpperValue.MiddleAged, SelectedAgeRangeUpperValue.Senior
        };

        private readonly Gardalor.Common.IArchiveService _archive;
        private readonly IFaceIndexMapper _indexMapper;
        private readonly IFaceIndex _faceIndex;
        private readonly double _sameness;
        private readonly Dictionary<Guid, Build> _builds = new Dictionary<Guid, Build>();

        private sealed class Build
        {
            public volatile bool StopRequested;
            public double Progress;
        }

        /// <param name="sameness">Least sameness (0..1) of two faces of one visitor.</param>
        public VisitorReportBuilder(Gardalor.Common.IArchiveService archive, IFaceIndexMapper indexMapper, IFaceIndex faceIndex, double sameness)
        {
            _archive = archive;
            _indexMapper = indexMapper;
            _faceIndex = faceIndex;
            _sameness = sameness;
        }

        public BuildVisitorReportCommandResult BuildVisitorReport(BuildVisitorReportCommand command, List<FaceIndex> indexes)
        {
            Build build;
            lock (_builds)
            {
                if (_builds.TryGetValue(command.ReporId, out build))
                {
                    if (command.ShouldStopReportBuilding)
                        build.StopRequested = true;
                    return Result(new Counts(), !command.ShouldStopReportBuilding, command.ReporId, build.Progress);
                }
                if (command.ShouldStopReportBuilding)
                    return Result(new Counts(), false, command.ReporId, 0);
                _builds[command.ReporId] = build = new Build();
            }

            try
            {
                var counts = new Counts();
                var steps = new List<DateTime>();
                for (var t = command.StartTimeUtc; t < command.EndTimeUtc; t = NextStep(t, command.SelectedTimeStep))
                    steps.Add(t);
                var inGroups = command.SelectedGroups != null && command.SelectedGroups.Count > 0;
                // No emotion chosen is taken as no emotion filter.
                var emotions = command.SelectedEmotions == 0
                    ? SelectedEmotion.Positive | SelectedEmotion.Neutral | SelectedEmotion.Negative
                    : command.SelectedEmotions;
                var options = FaceReportQueryBuilder.AddDemographicFilters(new Gardalor.Archiving.RawQueryOptions(), command.SelectedGender,
                    command.SelectedAgeRanges ?? new Dictionary<SelectedAgeRangeUpperValue, bool>(), emotions);
                var allVisitors = new Visitors(_faceIndex, _sameness);

                for (var i = 0; i < steps.Count && !build.StopRequested; i++)
                {
                    var stepEnd = i + 1 < steps.Count ? steps[i + 1] : command.EndTimeUtc;
                    var stepVisitors = new Visitors(_faceIndex, _sameness);
                    int visitors = 0, uniqueVisitors = 0;
                    foreach (var face in ReadFaces(command.Channels, steps[i], stepEnd, options))
                    {
                        // The query's ends are both inclusive: a face at a step's end belongs to the next step.
                        if (face.EventTime >= stepEnd && i + 1 < steps.Count)
                            continue;
                        if (inGroups && !IsLikeAny(face, indexes))
                            continue;
                        visitors++;
                        counts.Add(face, false);
                        if (stepVisitors.IsNew(face))
                            uniqueVisitors++;
                        if (allVisitors.IsNew(face))
                            counts.Add(face, true);
                    }
                    counts.Visitors.Add(visitors);
                    counts.UniqueVisitors.Add(uniqueVisitors);
                    build.Progress = (i + 1) / (double)steps.Count;
                }

                return Result(counts, false, command.ReporId, steps.Count == 0 ? 1.0 : build.Progress);
            }
            finally
            {
                lock (_builds)
                    _builds.Remove(command.ReporId);
            }
        }

        private IEnumerable<FaceDetectedNotifyEvent> ReadFaces(List<Guid> channels, DateTime from, DateTime to, Gardalor.Archiving.RawQueryOptions options)
        {
            for (var offset = 0; ; offset += PageSize)
            {
                var found = _archive.FindSpecialEventsPaged(new Gardalor.Common.FindSpecialEventsRequest(
                    Gardalor.SelectedItemsStrict<Guid>.CreateStrictSelective(channels.ToArray()), typeof(FaceDetectedNotifyEvent).GUID,
                    Gardalor.SelectedItems<Gardalor.RealTimeFrameProviding.EventCategories>.CreateAll(), from, to, true, offset, PageSize,
                    null, options));
                var events = found.Events ?? new Gardalor.RealTimeFrameProviding.IArchiveEvent[0];
                foreach (var e in events)
                    if (e.RawEvent is FaceDetectedNotifyEvent face)
                        yield return face;
                if (events.Length < PageSize)
                    yield break;
            }
        }

        private bool IsLikeAny(FaceDetectedNotifyEvent face, List<FaceIndex> indexes)
        {
            if (face.BinaryIndex == null || indexes == null)
                return false;
            var features = _indexMapper.ToFeatures(new FaceCompressedIndex(face.BinaryIndex));
            return indexes.Any(index => _faceIndex.TryCompareFeatures(features, index, _sameness, out _));
        }

        private static DateTime NextStep(DateTime time, SelectedTimeStep step)
        {
            switch (step)
            {
                case SelectedTimeStep.Hour:
                    return time.AddHours(1);
                case SelectedTimeStep.Day:
                    return time.AddDays(1);
                case SelectedTimeStep.Week:
                    return time.AddDays(7);
                case SelectedTimeStep.Month:
                    return time.AddMonths(1);
                default:
                    throw new ArgumentOutOfRangeException(nameof(step), step, null);
            }
        }

        private static BuildVisitorReportCommandResult Result(Counts c, bool executing, Guid reportId, double progress)
        {
            return new BuildVisitorReportCommandResult(c.Visitors, c.Genders[0], c.Ages[0], c.UniqueVisitors, c.Genders[1], c.Ages[1],
                c.Emotions[0], c.Emotions[1], executing, reportId, progress);
        }

        /// <summary>
        /// Per-step visitor counts and the breakdowns ([0] every face, [1] unique visitors).
        /// </summary>
        private sealed class Counts
        {
            public readonly List<int> Visitors = new List<int>();
            public readonly List<int> UniqueVisitors = new List<int>();
            public readonly Dictionary<FaceGender, int>[] Genders = { new Dictionary<FaceGender, int>(), new Dictionary<FaceGender, int>() };
            public readonly Dictionary<SelectedAgeRangeUpperValue, int>[] Ages = { new Dictionary<SelectedAgeRangeUpperValue, int>(), new Dictionary<SelectedAgeRangeUpperValue, int>() };
            public readonly Dictionary<SelectedEmotion, int>[] Emotions = { new Dictionary<SelectedEmotion, int>(), new Dictionary<SelectedEmotion, int>() };

            public void Add(FaceDetectedNotifyEvent face, bool unique)
            {
                var k = unique ? 1 : 0;
                Increment(Genders[k], (FaceGender)face.Gender);
                // Age 0 is no estimate; a range holds the ages up to its upper value.
                if (face.Age > 0)
                    Increment(Ages[k], AgeRanges.Where(r => face.Age <= (int)r).DefaultIfEmpty(SelectedAgeRangeUpperValue.Senior).First());
                switch ((FaceEmotion)face.Emotion)
                {
                    case FaceEmotion.Happiness:
                        Increment(Emotions[k], SelectedEmotion.Positive);
                        break;
                    case FaceEmotion.Neutral:
                        Increment(Emotions[k], SelectedEmotion.Neutral);
                        break;
                    case FaceEmotion.Sadness:
                        Increment(Emotions[k], SelectedEmotion.Negative);
                        break;
                }
            }

            private static void Increment<T>(Dictionary<T, int> counts, T key)
            {
                counts.TryGetValue(key, out var n);
                counts[key] = n + 1;
            }
        }

        /// <summary>
        /// The visitors seen: recognised persons by face id, unknown faces by their indexes.
        /// </summary>
        private sealed class Visitors
        {
            private readonly IFaceIndex _faceIndex;
            private readonly double _sameness;
            private readonly HashSet<Guid> _persons = new HashSet<Guid>();
            private readonly List<byte[]> _faces = new List<byte[]>();

            public Visitors(IFaceIndex faceIndex, double sameness)
            {
                _faceIndex = faceIndex;
                _sameness = sameness;
            }

            public bool IsNew(FaceDetectedNotifyEvent face)
            {
                if (face.IsIdentified && face.FaceId != Guid.Empty)
                    return _persons.Add(face.FaceId);
                if (face.BinaryIndex == null)
                    return true;
                if (_faces.Any(seen => _faceIndex.TryCompare(seen, face.BinaryIndex, _sameness, out _)))
                    return false;
                _faces.Add(face.BinaryIndex);
                return true;
            }
        }
    }
}
