/*
 * Chooses which of several archives to stream from and switches to another archive when playback
 * jumps or is reloaded. A start request either takes the only candidate or asks the FragmentCache
 * for fragment answers and picks the archive nearest the requested time. The choice is announced
 * through the Recorded event, or through Started when nothing is found. After that, frame
 * timestamps passed to PurgeBefore are remembered in toleranceTime, and a gap larger than
 * toleranceTimeSec, or an explicit direction reload, looks through FragmentAnalyzer for a better
 * archive among the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Archiving
{
    internal class ArchiveSeeker : IArchiveEvents
    {
        /// <summary>
        /// Timestamp of the last frame seen since the current selection; null until the first frame
        /// after each new selection.
        /// </summary>
        private Nullable<DateTime> toleranceTime;
        private ArchiveKey currRemoteArchiveInfo;
        private ArchiveMarker currPlaybackParams;
        /// <summary>
        /// Jump threshold in seconds. It starts at TOLERANCE_SEC_DEFAULT and is replaced by the
        /// smallest buffer size whenever several candidates are given.
        /// </summary>
        private int toleranceTimeSec;
        private readonly FragmentCache remoteFragmentsPriorListCreator;

        public ArchiveSeeker(IRecordingMatcher recordingMatcher)
        {
            remoteFragmentsPriorListCreator = new FragmentCache(recordingMatcher);
            toleranceTimeSec = TOLERANCE_SEC_DEFAULT;
        }

        public void ArchiveRecords(ArchiveMarker playbackParams, List<ArchiveKey> remoteArchiveInfos)
        {
            if (playbackParams == null)
                throw new ArgumentNullException("playbackParams");
            if (remoteArchiveInfos == null)
                throw new ArgumentNullException("remoteArchiveInfos");
            if (remoteArchiveInfos.Count == 0)
                throw new ArgumentOutOfRangeException("remoteArchiveInfos");

            remoteFragmentsPriorListCreator.ClearResponses();

            // A single candidate needs no fragment lookup and keeps the previous tolerance value.
            if (remoteArchiveInfos.Count == 1)
            {
                toleranceTime = null;
                currRemoteArchiveInfo = remoteArchiveInfos.First();
                currPlaybackParams = playbackParams;
                start_loading_Frames(currRemoteArchiveInfo, playbackParams);
            }
            else
            {
                toleranceTimeSec = remoteArchiveInfos.Min(remoteArchiveInfo => remoteArchiveInfo.GetBufferSize());
                remoteFragmentsPriorListCreator.Configure(playbackParams, remoteArchiveInfos);
                var fragmentsPriorList
                    = FragmentAnalyzer.GetNearestFragmentDistances(remoteFragmentsPriorListCreator.GetResponses(), playbackParams.GetTimestamp());
                // If no archive has a nearest fragment, Started fires instead of Recorded and the
                // current key and marker are left unchanged.
                if (!fragmentsPriorList.Any())
                {
                    notify_On_StartPlayingWithBrakeIsFree_Happened();
                    return;
                }

                ArchiveKey remoteArchiveInfo = fragmentsPriorList.First().Key;

                toleranceTime = null;
                currRemoteArchiveInfo = remoteArchiveInfo;
                currPlaybackParams = playbackParams;
                start_loading_Frames(remoteArchiveInfo, playbackParams);
            }
        }

        public void PurgeBefore(DateTime time)
        {
            if (currPlaybackParams == null)
                return;

            // The first frame after a selection only sets the reference time; comparisons start
            // from the second frame.
            if (!toleranceTime.HasValue)
            {
                toleranceTime = time;
            }
            else
            {
                remoteFragmentsPriorListCreator.RefreshIfDue(time);

                DateTime tLastTime = toleranceTime.Value;
                toleranceTime = time;

                // Duration makes the test symmetric, so jumps in either direction count. With a
                // tolerance of 120 s, frames at 10:00:00 and then 10:03:00 differ by 180 s and
                // trigger a search from 10:00:00 toward 10:03:00.
                if ((tLastTime - time).Duration() > TimeSpan.FromSeconds(toleranceTimeSec))
                {
                    LoadAppropriateFragmentList(currPlaybackParams.GetId(), currPlaybackParams.IsUpDirection(), tLastTime, time);
                }
            }
        }

        public void RebootLoadingForPlaybackDirection()
        {
            if (currPlaybackParams == null)
                return;

            // The reload starts at the last frame seen, or at the selection's start time if no
            // frame has arrived, and extends without limit in the playback direction.
            DateTime begTime = toleranceTime.HasValue ? toleranceTime.Value : currPlaybackParams.GetTimestamp();
            DateTime endTime = currPlaybackParams.IsUpDirection() ? DateTime.MaxValue : DateTime.MinValue;
            LoadAppropriateFragmentList(currPlaybackParams.GetId(), currPlaybackParams.IsUpDirection(), begTime, endTime);
        }

        public void Close()
        {
            if (currPlaybackParams == null)
                return;

            // If no frame has been seen since the last selection there is no position to resume
            // from, so nothing fires.
            if (toleranceTime.HasValue)
            {
                ArchiveMarker playbackParams = new ArchiveMarker(currPlaybackParams.GetId(), toleranceTime.Value, currPlaybackParams.IsUpDirection());
                toleranceTime = null;
                currPlaybackParams = playbackParams;
                start_loading_Frames(currRemoteArchiveInfo, currPlaybackParams);
            }
        }


        private void LoadAppropriateFragmentList(Guid channelId, bool isForward, DateTime begTime, DateTime endTime)
        {
            // Only answers from archives other than the current one are scored; endTime is passed
            // before begTime, together with the direction and tolerance.
            List<KeyValuePair<ArchiveKey, double>> fragmentsPriorList
                = FragmentAnalyzer.GetOverlapCosts(remoteFragmentsPriorListCreator.GetResponses().Where(isOtherArchive), endTime,
                                        begTime, isForward, toleranceTimeSec);

            if (fragmentsPriorList.Any())
            {
                KeyValuePair<ArchiveKey, double> selected = fragmentsPriorList.First();
                // A cost of about double.MaxValue on the first entry means there is no usable
                // choice, so the current archive is kept.
                if (Math.Abs(selected.Value - double.MaxValue) < 0.5)
                    return;

                // The new selection starts at begTime, which after a jump is the frame time from
                // before the jump.
                ArchiveMarker playbackParams = new ArchiveMarker(channelId, begTime, isForward);
                toleranceTime = null;
                currRemoteArchiveInfo = selected.Key;
                currPlaybackParams = playbackParams;
                start_loading_Frames(selected.Key, playbackParams);
            }
        }

        private bool isOtherArchive(ArchiveSnapshot response)
        {
            // This is a reference comparison, so a key that is equal in value but a different
            // instance counts as another archive.
            return !ReferenceEquals(response.GetArchiveInfo(), currRemoteArchiveInfo);
        }

        #region EVENTS

        public event Action Started;

        private void notify_On_StartPlayingWithBrakeIsFree_Happened()
        {
            var handler = Started;
            if (handler != null)
                handler();
        }

        public event Action<ArchiveKey, ArchiveMarker> Recorded;

        /// <summary>
        /// Handlers run synchronously on the calling thread, so the receiver's state is already
        /// updated when the caller returns.
        /// </summary>
        private void start_loading_Frames(ArchiveKey remoteArchiveInfo, ArchiveMarker playbackParams)
        {
            var handler = Recorded;
            if (handler != null)
                handler(remoteArchiveInfo, playbackParams);
        }

        #endregion

        private const int TOLERANCE_SEC_DEFAULT = 120;
    }
}
