/*
 * Feeds the video frames of one archive into a SyncSession, which records the time spans the
 * frames cover. CreateMonitoring builds the session and loads its saved intervals first.
 * ProcessFrame relies on that having run, since syncSession is null until then.
 */
using System;
using Gardalor.NewArchive;
using ArchiveCommon;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
    internal class ArchiveRecorder : ArchiveSyncBase
    {
        private SyncSession syncSession;

        protected override double MaxIdleMs
        {
            get { return 0.0; }
        }

        public ArchiveRecorder(Guid archiveId, ArchiveFramesStream framesStream) : base(archiveId, framesStream, ArchiveTypes.Video)
        {
        }

        public override void StartSync()
        {
            SetSyncEnabled(true);
        }

        public override void ProcessFrame(RawFrameWrapper frame)
        {
            syncSession.AddFrame(frame);
        }

        protected override ITimeRangePool CreateMonitoring()
        {
            syncSession = new SyncSession(ArchiveId);
            syncSession.LoadIntervals();
            return syncSession;
        }

        protected override void ReleaseResources()
        {
            // The using statement keeps the reference it was given, so the session is still
            // disposed, which saves its intervals, even though the field is set to null inside the
            // block.
            using (syncSession)
            {
                syncSession = null;
            }
        }
    }
}
