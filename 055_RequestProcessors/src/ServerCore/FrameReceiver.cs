using CommonTools.DataQueue;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.NewArchive;

namespace ServerCore
{
    /// <summary>
    /// Reads a channel's archive for an archive-frames request (026's playback reader): from the request's frame link
    /// on, each frame followed by its link and a splitter after each batch, written straight into the request's queue
    /// until the archive ends or the reader is released.
    /// </summary>
    public class FrameReceiver : ArchiveFrameReaders.ArchiveFrameReader2
    {
        public FrameReceiver(FrameReceiverSource source, ArchiveFramesReceiverParams receiverParams, DataQueue<object> queue, int bufferSize, ArchiveTypes archiveType)
            : base(source, receiverParams, queue, bufferSize, archiveType)
        {
        }

        /// <summary>True while the reader thread runs.</summary>
        public bool IsSending => IsRunning;

        public void StartSendingArchiveFrames() => Start();

        public void Release() => Dispose();
    }
}
