/*
 * Keeps the latest ArchiveSnapshot responses for one ArchiveMarker and one list of archive keys,
 * and reloads them on a background task as the playback time moves. Configure stores the keys and
 * the request, starts a load and blocks until the load ends or 60000 ms pass. Each load calls
 * IRecordingMatcher.MatchRecordings and replaces the stored responses. It also derives refresh and
 * invalidate bounds around the request time from the returned fragments. RefreshIfDue checks a new
 * time against those bounds to start another load, and waits for the load when the time is past
 * the invalidate bounds. The _sync lock guards the responses, the bounds and the task field, and
 * at most one load task exists at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace App.Archiving {
    internal class FragmentCache
    {
        /// <summary>
        /// Non-null while a load runs. LoadFragments resets it to null on success and on failure,
        /// which lets the next StartSynchronizeTask start a new load.
        /// </summary>
        private Task _synchronizeTask;

        /// <summary>
        /// These four bounds stay null until a load returns incomplete responses with fragments,
        /// and while any is null RefreshIfDue never starts a load.
        /// </summary>
        private DateTime? _forwardRefreshTime;

        private DateTime? _forwardInvalidateTime;

        private DateTime? _backwardRefreshTime;

        private DateTime? _backwardInvalidateTime;

        /// <summary>
        /// Throttle state passed by ref to TimeHelper.tTdMqqbWrb in RefreshIfDue.
        /// </summary>
        private DateTime _lastLoadTime;

        private ArchiveMarker _loadRequest;

        private readonly List<ArchiveKey> _serverRequestInfo;

        private readonly List<ArchiveSnapshot> _fragmentsResponses;

        private readonly IRecordingMatcher _receiver;

        private readonly object _sync = new object();
        public FragmentCache(IRecordingMatcher remoteArchivesFragmentsReceiver)
        {
            if (remoteArchivesFragmentsReceiver == null)
            {
                throw new ArgumentNullException(nameof(remoteArchivesFragmentsReceiver));
            }
            this._receiver = remoteArchivesFragmentsReceiver;
            this._serverRequestInfo = new List<ArchiveKey>();
            this._fragmentsResponses = new List<ArchiveSnapshot>();
        }
        /// <summary>
        /// Returns a copy, so callers can enumerate it while a background load replaces the list.
        /// </summary>
        public List<ArchiveSnapshot> GetResponses()
        {
            lock (this._sync)
            {
                return new List<ArchiveSnapshot>(this._fragmentsResponses);
            }
        }
        public void ClearResponses()
        {
            lock (this._sync)
            {
                this._fragmentsResponses.Clear();
            }
        }
        /// <summary>
        /// Replaces the key list and stores a copy of the request. If a load is already running, no
        /// new one starts and the wait below is for that running load.
        /// </summary>
        public void Configure(ArchiveMarker request, List<ArchiveKey> serversInfo)
        {
            lock (this._sync)
            {
                this._serverRequestInfo.Clear();
                this._serverRequestInfo.AddRange(serversInfo);
                this._loadRequest = new ArchiveMarker(request.GetId(), request.GetTimestamp(), request.IsUpDirection());
                this.StartSynchronizeTask(this._loadRequest.GetTimestamp());
            }
            // Waiting outside the lock matters: LoadFragments needs _sync to publish its results,
            // so waiting inside it would block until the timeout.
            this.Wait();
        }
        /// <summary>
        /// Starts a background load only when timeUtc lies outside the refresh bounds and the
        /// tTdMqqbWrb check on _lastLoadTime with 60000 passes. When timeUtc is also outside the
        /// invalidate bounds, the caller waits for the current load, if any, even when the throttle
        /// kept a new one from starting.
        /// </summary>
        public void RefreshIfDue(DateTime timeUtc)
        {
            bool isCompleted;
            lock (this._sync)
            {
                if (this.CalculateBackgroundDownloadTimeInterval(timeUtc, out isCompleted) && AppServices.TimeHelper.tTdMqqbWrb(DateTime.Now, ref this._lastLoadTime, 60000.0))
                {
                    this.StartSynchronizeTask(timeUtc);
                }
            }
            if (isCompleted)
            {
                this.Wait();
            }
        }
        private void StartSynchronizeTask(DateTime timeUtc)
        {
            if (this._synchronizeTask != null)
            {
                return;
            }
            RefreshState refreshState = new RefreshState();
            refreshState.Owner = this;
            // The load window keeps the configured request's id and direction but uses the new
            // time.
            refreshState.Window = new ArchiveMarker(this._loadRequest.GetId(), timeUtc, this._loadRequest.IsUpDirection());
            this._synchronizeTask = new Task(new Action(refreshState.RefreshWorker), TaskCreationOptions.LongRunning);
            this._synchronizeTask.Start();
        }
        /// <summary>
        /// Takes the task reference under the lock, then waits up to 60000 ms without holding it.
        /// </summary>
        private void Wait()
        {
            Task task;
            lock (this._sync)
            {
                task = this._synchronizeTask;
            }
            if (task != null && !task.IsCompleted)
            {
                task.Wait(60000);
            }
        }
        /// <summary>
        /// Runs on the background task. If MatchRecordings fails, this clears the task field and
        /// rethrows, so the task faults and the stored responses and bounds stay as they were. A
        /// waiting Task.Wait then throws an AggregateException to its caller, and a later call can
        /// start a fresh load.
        /// </summary>
        private void LoadFragments(ArchiveMarker request, List<ArchiveKey> serversInfo)
        {
            List<ArchiveSnapshot> responses;
            try
            {
                responses = this._receiver.MatchRecordings(request, serversInfo);
            }
            catch
            {
                lock (this._sync)
                {
                    this._synchronizeTask = null;
                }
                throw;
            }
            lock (this._sync)
            {
                // The bounds are cleared before they are recomputed, so a load without usable
                // responses leaves them null and disables RefreshIfDue until a later load sets
                // them.
                this.ClearErrorInterval();
                this.CalculateSyncIntervals(responses, request.GetTimestamp());
                this._fragmentsResponses.Clear();
                this._fragmentsResponses.AddRange(responses);
                this._synchronizeTask = null;
            }
        }
        /// <summary>
        /// Returns true when timeUtc is outside the backward and forward refresh bounds, and sets
        /// invalidateResult when it is also outside the invalidate bounds. Example with refresh
        /// bounds 11:30/12:20 and invalidate bounds 11:15/12:30: 12:25 gives true without
        /// invalidation, 12:35 gives true with it, and 12:00 gives false.
        /// </summary>
        private bool CalculateBackgroundDownloadTimeInterval(DateTime timeUtc, out bool invalidateResult)
        {
            invalidateResult = false;
            if (!this._forwardRefreshTime.HasValue || !this._forwardInvalidateTime.HasValue || !this._backwardRefreshTime.HasValue || !this._backwardInvalidateTime.HasValue)
            {
                return false;
            }
            if (!(timeUtc < this._backwardRefreshTime || timeUtc > this._forwardRefreshTime))
            {
                return false;
            }
            if (timeUtc < this._backwardInvalidateTime || timeUtc > this._forwardInvalidateTime)
            {
                invalidateResult = true;
            }
            return true;
        }
        /// <summary>
        /// Only incomplete responses with fragments count. The bounds sit half and three quarters
        /// of the way from maxTimeUtc toward the latest fragment end and the earliest fragment
        /// start. Example: maxTimeUtc 12:00 with fragments spanning 11:00 to 12:40 gives forward
        /// refresh 12:20, forward invalidate 12:30, backward refresh 11:30 and backward invalidate
        /// 11:15.
        /// </summary>
        private void CalculateSyncIntervals(IEnumerable<ArchiveSnapshot> responses, DateTime maxTimeUtc)
        {
            List<ArchiveSnapshot> validResponses = responses.Where((ArchiveSnapshot response) => !response.GetIsComplete() && response.GetRecordFragments().Any<Gardalor.NewArchive.RecordFragment>()).ToList<ArchiveSnapshot>();
            if (!validResponses.Any<ArchiveSnapshot>())
            {
                return;
            }
            DateTime maxFragmentTime = validResponses.Max((ArchiveSnapshot response) => response.GetRecordFragments().Max((Gardalor.NewArchive.RecordFragment fragment) => fragment.ToTimeUtc));
            DateTime minFragmentTime = validResponses.Min((ArchiveSnapshot response) => response.GetRecordFragments().Min((Gardalor.NewArchive.RecordFragment fragment) => fragment.FromTimeUtc));
            // Duration makes both intervals non-negative, so forward spans are added and backward
            // spans negated whichever side of maxTimeUtc the fragments lie on.
            TimeSpan forwardInterval = (maxFragmentTime - maxTimeUtc).Duration();
            TimeSpan backInterval = (minFragmentTime - maxTimeUtc).Duration();
            TimeSpan forwardRefreshSpan = TimeSpan.FromTicks((long)((double)forwardInterval.Ticks * 0.5));
            this._forwardRefreshTime = new DateTime?(AppServices.TimeWindowCalculator.AddTimeSpan(maxTimeUtc, forwardRefreshSpan));
            TimeSpan forwardInvalidateSpan = TimeSpan.FromTicks((long)((double)forwardInterval.Ticks * 0.75));
            this._forwardInvalidateTime = new DateTime?(AppServices.TimeWindowCalculator.AddTimeSpan(maxTimeUtc, forwardInvalidateSpan));
            TimeSpan backRefreshSpan = TimeSpan.FromTicks((long)((double)backInterval.Ticks * 0.5));
            this._backwardRefreshTime = new DateTime?(AppServices.TimeWindowCalculator.AddTimeSpan(maxTimeUtc, -backRefreshSpan));
            TimeSpan backInvalidateSpan = TimeSpan.FromTicks((long)((double)backInterval.Ticks * 0.75));
            this._backwardInvalidateTime = new DateTime?(AppServices.TimeWindowCalculator.AddTimeSpan(maxTimeUtc, -backInvalidateSpan));
        }
        private void ClearErrorInterval()
        {
            this._forwardRefreshTime = null;
            this._forwardInvalidateTime = null;
            this._backwardRefreshTime = null;
            this._backwardInvalidateTime = null;
        }
        private sealed class RefreshState
        {
            public FragmentCache Owner;
            public ArchiveMarker Window;

            /// <summary>
            /// Passes a copy of the key list taken when the task begins, so a Configure during the
            /// load only affects later loads.
            /// </summary>
            internal void RefreshWorker()
            {
                this.Owner.LoadFragments(this.Window, this.Owner._serverRequestInfo.ToList<ArchiveKey>());
            }
        }
    }
}
