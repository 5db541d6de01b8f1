using System;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
    /// <summary>
    /// Receives the archive frames of one channel from a peer server for replication: it is told
    /// where to start (GoToTime) and raises an event per frame, when its buffer is full and when
    /// the peer's archive ends. The connection to the peer implements it.
    /// </summary>
    public abstract class ExternalFramesReceiver
    {
        public event Action<RawFrameWrapper> OnReceivedFrame;

        public event Action OnOverloaded;

        public event Action OnSyncEndArchive;

        /// <summary>
        /// Milliseconds to wait between received frames (0: none).
        /// </summary>
        public virtual double GetSyncReceiveFrameDelay() => 0;

        /// <summary>
        /// Milliseconds a download session holds its slot (ExternalSyncRunner opens the session with it as the
        /// lease's lifetime; with 0 every session expired after its first frame and nothing was written).
        /// </summary>
        public virtual double GetSyncEmulateExternalArchiveDelay() => 600000;

        /// <summary>
        /// Starts (or restarts) receiving from the time.
        /// </summary>
        public abstract void GoToTime(DateTime time);

        /// <summary>
        /// Releases the frames the receiver holds, before the queue that took them is emptied.
        /// </summary>
        public abstract void GetFramesReceiver();

        protected void RaiseReceivedFrame(RawFrameWrapper frame) => OnReceivedFrame?.Invoke(frame);

        protected void RaiseOverloaded() => OnOverloaded?.Invoke();

        protected void RaiseSyncEndArchive() => OnSyncEndArchive?.Invoke();
    }

    /// <summary>
    /// Writes replicated frames into the local archive.
    /// </summary>
    public abstract class ArchiveWriter
    {
        /// <summary>
        /// False while the writer is behind and more frames should not come yet.
        /// </summary>
        public abstract bool CheckSupportCount();

        public abstract void AddFrames(RawFrameWrapper[] frames);
    }

    /// <summary>
    /// What the local archive already holds of the replicated channel.
    /// </summary>
    public abstract class ArchiveInfo
    {
        /// <summary>
        /// Time of the last frame replicated so far, null when none.
        /// </summary>
        public abstract DateTime? GetLastTimeFrame();
    }
}
