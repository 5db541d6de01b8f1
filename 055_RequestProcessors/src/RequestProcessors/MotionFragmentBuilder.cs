/*
 * Collapses motion-detected archive events into per-channel time fragments, walking the events in
 * the order given. Each channel keeps one open fragment. It is extended while the next event
 * starts within the merge tolerance of its end, and moved to the output list once a later event
 * starts past that gap. Closed fragments come first, then open ones fill whatever room the limit
 * leaves. Both public entry points share MergeAndLimit and differ only in the tolerance.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer.RawProcessors.MotionFragments;

namespace RequestProcessors
{
    internal class MotionFragmentBuilder
    {
        #region Public methods
        public List<MotionFragment> BuildFragments(IEnumerable<IArchiveEvent> motionFragments, int limit = int.MaxValue)
        {
            return MergeAndLimit(motionFragments, limit, 0);
        }

        public List<MotionFragment> BuildFragmentsWithGap(IEnumerable<IArchiveEvent> motionFragments, int mergeToleranceMs, int limit = int.MaxValue)
        {
            return MergeAndLimit(motionFragments, limit, mergeToleranceMs);
        }
        #endregion

        private List<MotionFragment> MergeAndLimit(IEnumerable<IArchiveEvent> motionFragments, int limit, int mergeToleranceMs = 0)
        {
            //Очень плохо, надо переделать архив, чтобы он поддерживал нужную выборку из источников
            var mergedByCamera = new Dictionary<Guid, MotionFragment>();
            var fragments = new List<MotionFragment>();

            foreach (var motionFragment in motionFragments)
            {
                // The cast assumes every input carries a MotionDetectedEvent; any other raw event
                // type throws InvalidCastException.
                var md = (MotionDetectedEvent)motionFragment.RawEvent;

                MotionFragment fragment;
                if (mergedByCamera.TryGetValue(motionFragment.ChannelId, out fragment) == false)
                {
                    fragment = new MotionFragment
                    {
                        ChannelId = motionFragment.ChannelId,
                        StartTimeUtc = md.StartMotionTimeUtc,
                        EndTimeUtc = md.EndMotionTimeUtc
                    };
                    mergedByCamera.Add(motionFragment.ChannelId, fragment);
                }
                else if(md.StartMotionTimeUtc <= fragment.EndTimeUtc.AddMilliseconds(mergeToleranceMs))
                {
                    // Example with a 1000 ms tolerance: an open fragment 10:00:00–10:00:05 absorbs
                    // an event starting at 10:00:05.8. The end moves only if the new end is later,
                    // so a contained event never shrinks the fragment.
                    if (md.EndMotionTimeUtc > fragment.EndTimeUtc)
                        mergedByCamera[motionFragment.ChannelId].EndTimeUtc = md.EndMotionTimeUtc;
                }
                else
                {
                    // The limit counts only closed fragments; reaching it returns at once and
                    // drops the open fragments and any unread events.
                    if (fragments.Count >= limit)
                    {
                        return fragments;
                    }
                    fragments.Add(fragment);
                    mergedByCamera.Remove(motionFragment.ChannelId);
                    fragment = new MotionFragment
                    {
                        ChannelId = motionFragment.ChannelId,
                        StartTimeUtc = md.StartMotionTimeUtc,
                        EndTimeUtc = md.EndMotionTimeUtc
                    };
                    mergedByCamera.Add(motionFragment.ChannelId, fragment);
                }
            }

            // The check above keeps fragments.Count at or below limit, so remainingCount is never
            // negative; Take caps the open fragments, in dictionary order, to the room left.
            var remainingCount = limit - fragments.Count;
            var remainingFragments = mergedByCamera.Values.Take(remainingCount);
            fragments.AddRange(remainingFragments);

            return fragments;
        }
    }
}
