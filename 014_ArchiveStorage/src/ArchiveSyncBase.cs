/*
 * Keeps the frames stream, archive id and archive type, and owns at most one ExternalSyncRunner at
 * a time. InitializeSync asks the subclass for its interval pool and idle pause, then builds the
 * runner. The runner starts its download thread as soon as it is constructed. SetSyncEnabled
 * switches that runner on or off, and Dispose releases subclass resources before disposing the
 * runner.
 */
using System;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using ArchiveCommon;

namespace ArchiveStorage
{
    internal abstract class ArchiveSyncBase : IArchiveSyncTarget, IDisposable
    {
        private ExternalSyncRunner syncRunner;

        protected abstract double MaxIdleMs { get; }

        public abstract void StartSync();

        public abstract void ProcessFrame(RawFrameWrapper frame);

        protected abstract ITimeRangePool CreateMonitoring();

        protected abstract void ReleaseResources();

        public ArchiveFramesStream FramesStream { get; private set; }

        public Guid ArchiveId { get; private set; }

        public ArchiveTypes ArchiveType { get; private set; }

        protected ArchiveSyncBase(Guid chunkId, ArchiveFramesStream archiveFramesWriterStream, ArchiveTypes archiveType)
        {
            if (archiveFramesWriterStream == null)
            {
                throw new ArgumentNullException("archiveFramesWriterStream");
            }
            this.FramesStream = archiveFramesWriterStream;
            this.ArchiveId = chunkId;
            this.ArchiveType = archiveType;
        }

        public void InitializeSync(ArchiveInfo archiveInfo, ArchiveWriter archiveWriter, ExternalFramesReceiver frameReceiver, Guid nameMonitor)
        {
            ITimeRangePool monitoring = this.CreateMonitoring();
            // The scheduler is looked up or created per monitor name and archive id, so runners
            // with the same pair share one. Each call builds a new runner and assigns it to the
            // field.
            this.syncRunner = new ExternalSyncRunner(this.ArchiveId, monitoring, archiveInfo, archiveWriter, frameReceiver, SyncScheduler.GetOrCreate(nameMonitor, this.ArchiveId), this.MaxIdleMs);
        }

        public void Dispose()
        {
            this.ReleaseResources();
            // The using block disposes whichever runner is current, and does nothing if it is
            // null, then clears the field. SetSyncEnabled copies the field to a local first, so it
            // sees either a runner or null.
            using (this.syncRunner)
            {
                this.syncRunner = null;
            }
        }

        protected void SetSyncEnabled(bool isEnabled)
        {
            ExternalSyncRunner runner = this.syncRunner;
            if (runner != null)
            {
                runner.IsEnabled = isEnabled;
            }
        }
    }
}
