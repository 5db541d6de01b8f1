/*
 * Result of a visitor report: per-time-step visitor and unique-visitor counts, per-gender,
 * per-age-range and per-emotion tallies in plain and unique forms, plus build status, report id
 * and progress. Partial results are combined with MergeResults, which sums all counts and takes
 * the status fields from the last input.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class BuildVisitorReportCommandResult : FaceCommandResult
    {
        private readonly List<int> _visitorsCounts;
        private readonly List<int> _uniqueVisitorsCounts;
        private readonly Dictionary<FaceGender, int> _genderCounts;
        private readonly Dictionary<FaceGender, int> _uniqueGenderCounts;
        private readonly Dictionary<SelectedAgeRangeUpperValue, int> _ageCounts;
        private readonly Dictionary<SelectedAgeRangeUpperValue, int> _uniqueAgeCounts;
        private readonly Dictionary<SelectedEmotion, int> _emotionCounts;
        private readonly Dictionary<SelectedEmotion, int> _uniqueEmotionCounts;
        private readonly bool _isReportBuildingExecuting;
        private readonly Guid _reporId;
        /// <summary>
        /// Progress value reported with the result; MergeResults keeps the last input's value
        /// rather than combining them.
        /// </summary>
        private readonly double _currentProgress;

        public List<int> VisitorsCounts => _visitorsCounts;

        public List<int> UniqueVisitorsCounts => _uniqueVisitorsCounts;

        public Dictionary<FaceGender, int> GenderCounts => _genderCounts;

        public Dictionary<FaceGender, int> UniqueGenderCounts => _uniqueGenderCounts;

        public Dictionary<SelectedAgeRangeUpperValue, int> AgeCounts => _ageCounts;

        public Dictionary<SelectedAgeRangeUpperValue, int> UniqueAgeCounts => _uniqueAgeCounts;

        public Dictionary<SelectedEmotion, int> EmotionCounts => _emotionCounts;

        public Dictionary<SelectedEmotion, int> UniqueEmotionCounts => _uniqueEmotionCounts;

        public bool IsReportBuildingExecuting => _isReportBuildingExecuting;

        public Guid ReporId => _reporId;

        public double CurrentProgress => _currentProgress;

        /// <summary>
        /// Arguments follow a mixed order (visitors, gender, age, then unique visitors, unique
        /// gender, unique age, then both emotion maps), which MergeResults mirrors when it builds
        /// its output; every collection is stored by reference.
        /// </summary>
        public BuildVisitorReportCommandResult(List<int> visitorsCounts, Dictionary<FaceGender, int> genderCounts,
            Dictionary<SelectedAgeRangeUpperValue, int> ageCounts, List<int> uniqueVisitorsCounts, Dictionary<FaceGender, int> uniqueGenderCounts,
            Dictionary<SelectedAgeRangeUpperValue, int> uniqueAgeCounts, Dictionary<SelectedEmotion, int> emotionCounts,
            Dictionary<SelectedEmotion, int> uniqueEmotionCounts, bool isReportBuildingExecuting, Guid reportId,
            double currentProgress, bool isCommandFail = false, bool isModuleLoadingFail = false) : base(isCommandFail,
            isModuleLoadingFail)
        {
            _visitorsCounts = visitorsCounts;
            _uniqueVisitorsCounts = uniqueVisitorsCounts;
            _genderCounts = genderCounts;
            _uniqueGenderCounts = uniqueGenderCounts;
            _ageCounts = ageCounts;
            _uniqueAgeCounts = uniqueAgeCounts;
            _emotionCounts = emotionCounts;
            _uniqueEmotionCounts = uniqueEmotionCounts;
            _isReportBuildingExecuting = isReportBuildingExecuting;
            _reporId = reportId;
            _currentProgress = currentProgress;
        }

        /// <summary>
        /// Empty result: all collections start empty and, through the implicit base call, both
        /// failure flags are false and the error message is null, while the report id stays
        /// Guid.Empty and progress 0.
        /// </summary>
        public BuildVisitorReportCommandResult()
        {
            _visitorsCounts = new List<int>();
            _uniqueVisitorsCounts = new List<int>();
            _genderCounts = new Dictionary<FaceGender, int>();
            _uniqueGenderCounts = new Dictionary<FaceGender, int>();
            _ageCounts = new Dictionary<SelectedAgeRangeUpperValue, int>();
            _uniqueAgeCounts = new Dictionary<SelectedAgeRangeUpperValue, int>();
            _emotionCounts = new Dictionary<SelectedEmotion, int>();
            _uniqueEmotionCounts = new Dictionary<SelectedEmotion, int>();
        }

        /// <summary>
        /// Combines partial results into one. With an empty input list it returns empty
        /// collections, not executing, Guid.Empty and progress 1.0. The inputs' failure flags and
        /// error messages are not carried over, because the output is built with the constructor's
        /// default flags.
        /// </summary>
        public static BuildVisitorReportCommandResult MergeResults(IReadOnlyList<BuildVisitorReportCommandResult> results)
        {
            var visitorsCounts = new List<int>();
            var uniqueVisitorsCounts = new List<int>();
            var genderCounts = new Dictionary<FaceGender, int>();
            var uniqueGenderCounts = new Dictionary<FaceGender, int>();
            var ageCounts = new Dictionary<SelectedAgeRangeUpperValue, int>();
            var uniqueAgeCounts = new Dictionary<SelectedAgeRangeUpperValue, int>();
            var emotionCounts = new Dictionary<SelectedEmotion, int>();
            var uniqueEmotionCounts = new Dictionary<SelectedEmotion, int>();
            var isReportBuildingExecuting = false;
            var reporId = Guid.Empty;
            // Starts at 1.0 so that merging nothing reports a finished state; any input overwrites
            // it.
            var currentProgress = 1.0d;

            foreach (var result in results)
            {
                // The first non-empty list seeds the total; an empty one leaves it empty, so the
                // next result's list seeds it instead.
                if (visitorsCounts.Count == 0)
                    visitorsCounts.AddRange(result.VisitorsCounts);
                else
                {
                    // Element-wise sum per time step, appending any longer tail: [1,2] merged with
                    // [3,4,5] gives [4,6,5], and merging in the other order gives the same.
                    for (var ind = 0; ind < result.VisitorsCounts.Count; ind++)
                    {
                        if (ind < visitorsCounts.Count)
                            visitorsCounts[ind] += result.VisitorsCounts[ind];
                        else
                            visitorsCounts.Add(result.VisitorsCounts[ind]);
                    }
                }

                // Unique visitor counts are merged the same way, position by position, so unique
                // counts from separate inputs are added together.
                if (uniqueVisitorsCounts.Count == 0)
                    uniqueVisitorsCounts.AddRange(result.UniqueVisitorsCounts);
                else
                {
                    for (var ind = 0; ind < result.UniqueVisitorsCounts.Count; ind++)
                    {
                        if (ind < uniqueVisitorsCounts.Count)
                            uniqueVisitorsCounts[ind] += result.UniqueVisitorsCounts[ind];
                        else
                            uniqueVisitorsCounts.Add(result.UniqueVisitorsCounts[ind]);
                    }
                }

                // Gender counts are summed per key, and a key seen in only some inputs is added
                // with its own value: {A:2} and {A:3, B:1} give {A:5, B:1}.
                foreach (var genderCount in result.GenderCounts)
                {
                    if (genderCounts.ContainsKey(genderCount.Key))
                        genderCounts[genderCount.Key] += genderCount.Value;
                    else
                        genderCounts.Add(genderCount.Key, genderCount.Value);
                }

                foreach (var uniqueGenderCount in result.UniqueGenderCounts)
                {
                    if (uniqueGenderCounts.ContainsKey(uniqueGenderCount.Key))
                        uniqueGenderCounts[uniqueGenderCount.Key] += uniqueGenderCount.Value;
                    else
                        uniqueGenderCounts.Add(uniqueGenderCount.Key, uniqueGenderCount.Value);
                }

                // Age counts, emotion counts and their unique variants below follow the same
                // sum-per-key rule.
                foreach (var ageCount in result.AgeCounts)
                {
                    if (ageCounts.ContainsKey(ageCount.Key))
                        ageCounts[ageCount.Key] += ageCount.Value;
                    else
                        ageCounts.Add(ageCount.Key, ageCount.Value);
                }

                foreach (var uniqueAgeCount in result.UniqueAgeCounts)
                {
                    if (uniqueAgeCounts.ContainsKey(uniqueAgeCount.Key))
                        uniqueAgeCounts[uniqueAgeCount.Key] += uniqueAgeCount.Value;
                    else
                        uniqueAgeCounts.Add(uniqueAgeCount.Key, uniqueAgeCount.Value);
                }

                foreach (var emotionCount in result.EmotionCounts)
                {
                    if (emotionCounts.ContainsKey(emotionCount.Key))
                        emotionCounts[emotionCount.Key] += emotionCount.Value;
                    else
                        emotionCounts.Add(emotionCount.Key, emotionCount.Value);
                }

                foreach (var uniqueEmotionCount in result.UniqueEmotionCounts)
                {
                    if (uniqueEmotionCounts.ContainsKey(uniqueEmotionCount.Key))
                        uniqueEmotionCounts[uniqueEmotionCount.Key] += uniqueEmotionCount.Value;
                    else
                        uniqueEmotionCounts.Add(uniqueEmotionCount.Key, uniqueEmotionCount.Value);
                }

                // Status fields are overwritten on each pass, so the last result in the list
                // decides whether building is still running, which report id is returned and the
                // progress.
                isReportBuildingExecuting = result.IsReportBuildingExecuting;
                reporId = result.ReporId;
                currentProgress = result.CurrentProgress;
            }

            return new BuildVisitorReportCommandResult(visitorsCounts, genderCounts, ageCounts, uniqueVisitorsCounts,
                uniqueGenderCounts, uniqueAgeCounts, emotionCounts, uniqueEmotionCounts, isReportBuildingExecuting,
                reporId, currentProgress);
        }
    }
}
