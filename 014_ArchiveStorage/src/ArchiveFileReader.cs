/*
 * Reads archive chunks from a stream and groups them for callers. ArchiveFileReader seeks to a
 * position, reads and checks a fixed-size header, then reads the body. If the body carries a
 * shortcut signature, it reads the real data from a dependency drive instead. Root and Handle take
 * the base class's syncRoot lock and throw once IsDisposed is set. Handle resolves the directory
 * once and caches it. ContinuousFileReader passes each request to a delegate until Dispose, and
 * ChunkGroup counts a head snapshot plus its item slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    /// <summary>
    /// Передаёт запросы на чтение обработчику, пока читатель не закрыт.
    /// </summary>
    class ContinuousFileReader : IFileReaderSession, IDisposable
    {
        readonly Action<ArchiveCommon.ChunkRequest> continueReading;
        FileReadingStatuses status;
        /// <summary>
        /// Volatile so a Dispose on one thread is seen by getters and ApplyOptions on others. Only
        /// the getters check it; the setters still write after disposal.
        /// </summary>
        volatile bool needClose;

        public ChunkGroup[] Segments
        {
            get { if (needClose) { throw new ObjectDisposedException("FileContiniusReader"); } return segments; }
            set { segments = value; }
        }

        public FileReadingStatuses ReadingStatus
        {
            get { if (needClose) { throw new ObjectDisposedException("FileContiniusReader"); } return status; }
            set { status = value; }
        }

        ChunkGroup[] segments = new ChunkGroup[0];
        public ContinuousFileReader(Action<ArchiveCommon.ChunkRequest> continueReading)
        {
            if (continueReading == null) { throw new ArgumentNullException("continueReading"); }
            this.continueReading = continueReading;
        }

        public void ApplyOptions(ArchiveCommon.ChunkRequest request)
        {
            if (needClose) { throw new ObjectDisposedException("FileContiniusReader"); }
            // No state is kept here; the delegate given to the constructor does all the work for
            // each request.
            continueReading(request);
        }

        public void Dispose()
        {
            segments = null;
            needClose = true;
        }
    }

    class ChunkGroup
    {
        public ItemSnapshot Head;

        /// <summary>
        /// Counts the head and only the non-null slots. With Head set and items [a, null, b],
        /// PresentCount is 3 while TotalCount is 4.
        /// </summary>
        public int PresentCount { get { return (Head == null ? 0 : 1) + items.Count(item => item != null); } }

        public int TotalCount { get { return (Head == null ? 0 : 1) + ItemCount; } }

        public int ItemCount { get { return items.Length; } }

        public ItemSnapshot[] items = new ItemSnapshot[0];
    }

    class ArchiveFileReader : FileReaderBase
    {
        ArchiveDirectory handle;
        IHandleResolver handleResolver;
        readonly IArchiveStream stream;
        readonly ArchivePointer root;
        readonly IChunkProvider chunkProvider;

        public override ArchivePointer Root()
        {
            lock (syncRoot)
            {
                if (IsDisposed) { throw new ObjectDisposedException("FileReader"); }
                return root;
            }
        }

        public override ArchiveDirectory Handle()
        {
            lock (syncRoot)
            {
                if (IsDisposed) { throw new ObjectDisposedException("FileReader"); }
                // The handle is resolved once and cached. Dispose clears the cache, but later
                // calls throw before reaching it.
                if (handle != null) { return handle; }

                IntPtr address = root.Address;
                // Three sources are tried in order: the archive's lookup by root address, then
                // handleResolver, then an empty directory. Handle therefore never returns null.
                ArchiveDirectory resolved = Archive.Resolve(address);
                handle = resolved ?? handleResolver.GetHandleFor(root);
                handle = handle ?? new ArchiveDirectory(new TimedPosition[0], new DateRange[0]);
                return handle;
            }
        }

        public ArchiveFileReader(IArchiveStream stream, ArchivePointer root, IHandleResolver handleResolver, IChunkProvider chunkProvider, IHandleTable archive, Dictionary<Guid, FileIndexResolver> dependencies) : 
            base(archive, dependencies)
        {
            this.stream = stream;
            this.root = root;
            this.handleResolver = handleResolver;
            this.chunkProvider = chunkProvider;
        }

        protected override ArchiveHeader GetChunkHeader(long position)
        {
            var header = new ArchiveHeader(position);
            byte[] headerBytes;
            // The seek and the read both happen inside the scope returned by
            // chunkProvider.Chunk(). The bytes are parsed only after that scope is disposed.
            using (chunkProvider.Chunk())
            {
                stream.SetPosition(position);
                headerBytes = stream.ReadBytes(ArchiveHeader.GetByteCount());
            }
            header.ReadFrom(headerBytes, 0);
            // A header counts as valid only if it records the same position it was read from and
            // its length equals the fixed header size. Otherwise ArchiveInternalException is
            // thrown.
            if (header.Position != position || header.GetHeaderTotalLength() != ArchiveHeader.GetByteCount()) { throw new ArchiveInternalException("The title of data did not pass validation"); }
            return header;
        }

        protected override ItemSnapshot ReadChunk(long position)
        {
            var header = new ArchiveHeader(position);
            byte[] data;
            ArchiveCommon.ChunkReader chunk;
            ChunkSource source;
            using (chunkProvider.Chunk())
            {
                stream.SetPosition(position);
                byte[] headerBytes = stream.ReadBytes(ArchiveHeader.GetByteCount());
                header.ReadFrom(headerBytes, 0);
                if (header.Position != position || header.GetHeaderTotalLength() != ArchiveHeader.GetByteCount()) { throw new ArchiveInternalException("The title of data did not pass validation"); }

                // The body starts right after the header, and its byte count is taken from
                // header.GetFlags().
                stream.SetPosition(header.Position + header.GetHeaderTotalLength());
                data = stream.ReadBytes(header.GetFlags());
            }

            chunk = ArchiveCommon.ChunkReader.Parse(data);
            if (BlockInfo.MatchesSignature(chunk.Signature))
            {
                BlockInfo link;
                BinarySerializer.ReadShortcutLink(chunk.Signature.GetBuffer(), chunk.Signature.GetOffset(), out link);
                using (IArchiveStream linkedStream = Dependencies[link.Initializer.DriveId].GetStorageDrive().GetFileState((IItemLocation)link.Initializer))
                {
                    linkedStream.SetPosition(link.Offset + ArchiveHeader.GetByteCount());
                    // The linked header is skipped by adding the header size to the offset and
                    // subtracting it from link.Length. So only the linked body is read.
                    data = linkedStream.ReadBytes((int)link.Length - ArchiveHeader.GetByteCount());
                }
                // The chunk parsed from the shortcut is disposed before being replaced by the
                // chunk parsed from the linked data.
                chunk.Dispose();
                chunk = ArchiveCommon.ChunkReader.Parse(data);
            }

            // Root() takes the lock and throws if the reader was disposed during the read. The
            // header fields then overwrite the chunk's timestamp, entry count and channel index.
            chunk.Media = Root().Container.FileInitializer.Description.Media;
            chunk.Info.Timestamp = header.GetTimestamp();
            chunk.Info.EntryCount = header.GetEntryCount();
            source = new ChunkSource(chunk) { ChannelIndex = header.GetChecksum() };
            return new ItemSnapshot { Header = header, Chunk = source };
        }

        public override void Dispose()
        {
            lock (syncRoot)
            {
                if (IsDisposed) { return; }
                handle = null;
                handleResolver = null;
                // The stream is disposed under the lock, before base.Dispose, and the early return
                // makes a second Dispose a no-op.
                stream.Dispose();
                base.Dispose();
            }
        }
    }
}
