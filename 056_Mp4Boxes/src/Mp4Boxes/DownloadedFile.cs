/*
 * Pairs an archive fragment descriptor with a byte buffer holding its downloaded content, and
 * releases that buffer when the pair is disposed.
 */
using System;

namespace Mp4Boxes
{
    public class DownloadedFile : IDisposable
    {
        private ArchiveFragmentDescriptor _remoteFile;

        private ArchiveReadContext.ByteBuffer _stream;

        public ArchiveFragmentDescriptor RemoteFile
        {
            get => _remoteFile;
            set => _remoteFile = value;
        }

        public ArchiveReadContext.ByteBuffer Stream
        {
            get => _stream;
            set => _stream = value;
        }

        public DownloadedFile(ArchiveFragmentDescriptor remoteFile, ArchiveReadContext.ByteBuffer stream)
        {
            RemoteFile = remoteFile;
            // Stores the result of Share rather than the buffer it was given, so Dispose releases
            // this share and the caller can dispose its own reference, as the downloader does in
            // its using block.
            Stream = stream.Share();
        }

        public void Dispose()
        {
            ((IDisposable) Stream).Dispose();
        }
    }
}
