/*
 * Runs replication over a time window taken from a ReplicationNeedEvaluator: CreateMonitoring
 * builds a SyncContext from the evaluator's deadline and earliest next replication, and StartSync
 * refreshes that window and enables syncing only when replication is needed. Incoming frames are
 * ignored.
 */
using System;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using ArchiveCommon;

namespace ArchiveStorage
{
    class ReplicationSynchronizer : ArchiveSyncBase
    {
        private readonly IRecoveryState policy = new DefaultReplicationPolicy();

        private readonly ReplicationNeedEvaluator needEvaluator;

        private SyncContext syncContext;

        public ReplicationSynchronizer(Guid id, ArchiveFramesStream stream, ArchiveTypes archiveType, ReplicationSheduler schedule) : base(id,
            stream, archiveType)
        {
            try
            {
                // Construction fails unless the policy reports paused; the exception thrown here
                // is caught below and rewrapped, so callers see the outer message with this one as
                // the inner exception.
                if (!policy.IsPaused())
                {
                    throw new ArchiveExternalSyncException("A replication launch is detected not on the replication server.");
                }

                needEvaluator = new ReplicationNeedEvaluator(schedule, policy);
            }
            catch (Exception ex)
            {
                throw new ArchiveExternalSyncException("Error designing a replication synchronizer.", ex);
            }
        }

        public override void StartSync()
        {
            // Uses the context created in CreateMonitoring; before that call syncContext is null
            // and this line throws.
            syncContext.SetWindowStart(needEvaluator.ReplicationDeadline());
            syncContext.SetWindowEnd(needEvaluator.EarliestNextReplication());
            SetSyncEnabled(needEvaluator.NeedsReplication());
        }

        protected override ITimeRangePool CreateMonitoring()
        {
            syncContext = new SyncContext(needEvaluator.ReplicationDeadline(), needEvaluator.EarliestNextReplication());
            return syncContext;
        }

        protected override double MaxIdleMs
        {
            get { return 60000; }
        }

        protected override void ReleaseResources()
        {
            // The using statement captures the current context before the field is cleared, so
            // that instance is still disposed, and a null field is skipped without error.
            using (syncContext)
            {
                syncContext = null;
            }
        }

        public override void ProcessFrame(RawFrameWrapper frame)
        {
        }
    }
}
