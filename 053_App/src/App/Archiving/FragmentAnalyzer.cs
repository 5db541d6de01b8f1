/*
 * Ranks archive snapshots by how close their recorded fragments lie to a point in time or to a
 * time range, and trims video fragments against the first frames of other fragment types. Both
 * ranking methods skip snapshots that have no fragments or are complete. They score each remaining
 * snapshot by its best fragment and sort the scores ascending, breaking ties by channel id.
 * TrimFragmentsToFirstFrames finds the first begin time per fragment type and cuts each fragment
 * at the earliest first time among the types ranked ahead of it.
 */
using Gardalor.Archiving;
using Gardalor.NewArchive;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Archiving
{
    class FragmentAnalyzer
    {
        /// <summary>
        /// Score is in seconds, and 0 means some fragment contains the timestamp.
        /// </summary>
        public static List<KeyValuePair<ArchiveKey, double>> GetNearestFragmentDistances(IEnumerable<ArchiveSnapshot> fragmentsSequences, DateTime timestampUtc)
        {
            var result = new List<KeyValuePair<ArchiveKey, double>>();

            foreach (var fragmentsSequence in fragmentsSequences)
            {
                if (fragmentsSequence.GetRecordFragments().Any() && !fragmentsSequence.GetIsComplete())
                {
                    var dist = fragmentsSequence.GetRecordFragments()
                        .Min(fragment => GetFragmentDistance(fragment, timestampUtc));

                    result.Add(new KeyValuePair<ArchiveKey, double>(
                        fragmentsSequence.GetArchiveInfo(),
                        dist));
                }
            }

            result.Sort(CompareBySensorGuid);

            return result;
        }

        public static List<KeyValuePair<ArchiveKey, double>> GetOverlapCosts(IEnumerable<ArchiveSnapshot> recordSequences, DateTime fromTimeUtc, DateTime toTimeUtc, bool goToTimePriority, int maxThresholdSec)
        {
            var result = new List<KeyValuePair<ArchiveKey, double>>();

            // Window in seconds is maxThresholdSec / 5 with integer division, but at least 3. For
            // example, 10 gives 2, which is raised to 3, and 30 gives 6.
            var maxThreshold = Math.Max(maxThresholdSec / 5, 3);
            foreach (var recordSequence in recordSequences)
            {
                if (recordSequence.GetRecordFragments().Any() && !recordSequence.GetIsComplete())
                {
                    var dist = recordSequence.GetRecordFragments()
                        .Min(fragment => GetFragmentDistance(fragment, fromTimeUtc, toTimeUtc, goToTimePriority, TimeSpan.FromSeconds(maxThreshold)));

                    result.Add(new KeyValuePair<ArchiveKey, double>(
                        recordSequence.GetArchiveInfo(),
                        dist));
                }
            }

            result.Sort(CompareBySensorGuid);

            return result;
        }

        /// <summary>
        /// Orders ascending by score, then by the key's channel id, so equal scores get a stable
        /// order.
        /// </summary>
        private static int CompareBySensorGuid(KeyValuePair<ArchiveKey, double> a, KeyValuePair<ArchiveKey, double> b)
        {
            var result = a.Value.CompareTo(b.Value);
            if (result != 0)
                return result;
            return a.Key.GetChannelId().CompareTo(b.Key.GetChannelId());
        }

        /// <summary>
        /// Distance to the nearer fragment edge. For example, fragment 10:00–10:05 and timestamp
        /// 10:07 give d1 = 420 s and d2 = 120 s, so the result is 120.
        /// </summary>
        private static double GetFragmentDistance(RecordFragment fragment, DateTime timestampUtc)
        {
            if (fragment.FromTimeUtc <= timestampUtc && timestampUtc <= fragment.ToTimeUtc)
            {
                return 0;
            }

            var d1 = Math.Abs((fragment.FromTimeUtc - timestampUtc).TotalSeconds);
            var d2 = Math.Abs((fragment.ToTimeUtc - timestampUtc).TotalSeconds);
            return Math.Min(d1, d2);
        }

        /// <summary>
        /// Makes a reversed range usable by swapping its bounds so that from ≤ to.
        /// </summary>
        private static void SwapRangeBounds(ref DateTime fromTimeUtc, ref DateTime toTimeUtc)
        {
            if (fromTimeUtc <= toTimeUtc)
                return;

            var tmp = fromTimeUtc;
            fromTimeUtc = toTimeUtc;
            toTimeUtc = tmp;
        }

        private static double GetFragmentDistance(RecordFragment fragment, DateTime left, DateTime right, bool goToTimePriority, TimeSpan timeWindow)
        {
            var safeLeft = left;
            var safeRight = right;
            SwapRangeBounds(ref safeLeft, ref safeRight);

            // The fragment must overlap the range shrunk by timeWindow at both ends. For range
            // 10:00:00–10:01:00 with a 6 s window, a fragment ending 10:00:05 is before 10:00:06,
            // so it scores MaxValue.
            var b1 = fragment.ToTimeUtc < safeLeft + timeWindow;
            var b2 = fragment.FromTimeUtc > safeRight - timeWindow;
            if (b1 || b2)
            {
                return double.MaxValue;
            }

            // A fragment that covers the whole range scores 0.
            if (fragment.FromTimeUtc <= safeLeft && safeRight <= fragment.ToTimeUtc)
            {
                return 0;
            }

            // A partial overlap is measured from the left bound when goToTimePriority is set, else
            // from the right bound, to the nearer fragment edge.
            var mainTime = goToTimePriority ? safeLeft : safeRight;
            var d1 = Math.Abs((fragment.FromTimeUtc - mainTime).TotalSeconds);
            var d2 = Math.Abs((fragment.ToTimeUtc - mainTime).TotalSeconds);
            return Math.Min(d1, d2);
        }

        public static List<VideoFragment> TrimFragmentsToFirstFrames(List<VideoFragment> videoFragments)
        {
            // First frame time per type is the begin time of the first fragment of that type in
            // list order, not the earliest one.
            var fragmentsTimes = GetFirstFrameTimes(videoFragments.GroupBy(fragment => fragment.FragmentType).ToList());

            // Types with no fragments get DateTime.MaxValue, so they never limit other types.
            foreach (FragmentTypes fragmentType in Enum.GetValues(typeof(FragmentTypes)))
            {
                if (!fragmentsTimes.ContainsKey(fragmentType))
                    fragmentsTimes.Add(fragmentType, DateTime.MaxValue);
            }

            var res = new List<VideoFragment>();
            // Lists which types limit each type. VideoContainer has none, so its limit stays
            // MaxValue and its fragments are kept untrimmed. Each fragment's type must be one of
            // these three keys, or the indexer throws KeyNotFoundException.
            var precedingTypes = new Dictionary<FragmentTypes, List<FragmentTypes>>
            {
                [FragmentTypes.VideoContainer] = new List<FragmentTypes>(),
                [FragmentTypes.VideFragment] = new List<FragmentTypes> { FragmentTypes.VideoContainer },
                [FragmentTypes.Video] = new List<FragmentTypes> { FragmentTypes.VideoContainer, FragmentTypes.VideFragment }
            };

            foreach (var videoFragment in videoFragments)
            {
                var res1 = precedingTypes[videoFragment.FragmentType];
                var limit = DateTime.MaxValue;

                foreach (var fragmentType in res1)
                {
                    limit = AppServices.TimeHelper.Min(limit, fragmentsTimes[fragmentType]).Value;
                }

                // A fragment starting at or after its limit is dropped; otherwise its end is cut
                // to the limit. For example, with a container first frame at 10:00:00, a Video
                // fragment 09:59:50–10:00:20 ends at 10:00:00, and one starting 10:00:10 is
                // removed.
                if (videoFragment.begLink.Timestmp < limit)
                {
                    var ch = TrimFragmentEnd(limit, videoFragment);
                    res.Add(ch);
                }
            }
            return res;
        }

        /// <summary>
        /// Builds new link and fragment objects rather than changing the input. It keeps the id,
        /// begin link, type, source id and physical link, and replaces only the end timestamp.
        /// </summary>
        private static VideoFragment TrimFragmentEnd(DateTime limit, VideoFragment videoFragment)
        {
            var ch2 = AppServices.TimeHelper.Min(limit, videoFragment.endLink.Timestmp).Value;
            var newF = new FrameLink(videoFragment.endLink.Srcid, ch2, videoFragment.endLink.PhysicLink);
            return new VideoFragment(videoFragment.id, videoFragment.begLink, newF, videoFragment.FragmentType);
        }

        private static Dictionary<FragmentTypes, DateTime> GetFirstFrameTimes(List<IGrouping<FragmentTypes, VideoFragment>> groupedFragments)
        {
            var fragmentsTimes = new Dictionary<FragmentTypes, DateTime>();
            foreach (var archiveD in groupedFragments)
            {
                if (archiveD.Any())
                {
                    var first = archiveD.First().begLink.Timestmp;
                    fragmentsTimes.Add(archiveD.Key, first);
                }
            }

            return fragmentsTimes;
        }
    }
}
