/*
 * Writes media chunks into one archive file and keeps that file's seek index current.
 * MediaFileWriterBase.OpenEntry takes each chunk under a lock. On the first chunk it writes the
 * file header. It then serializes the chunk, checks that the chunk fits, writes it, and feeds the
 * chunk's time and block offset into a FileLinkBuilder. The builder keeps the key-frame positions
 * and the continuous time ranges. From these, an ArchiveDirectory is registered in the handle
 * table now and then and on close, and the entry record's header is rewritten after every chunk.
 * StreamMediaWriter backs the abstract write and space operations with an IArchiveWriter, and the
 * remaining small types carry results, block metadata and delegates.
 */
using Gardalor.NewArchive;
using System;
using System.Linq;

namespace ArchiveStorage
{
	/// <summary>
	/// запись медии в файле
	/// </summary>
	class ArchiveFile
	{
		private Guid fileId;
		private IArchiveRepository metadata;
		private WriteSynchronizerRegistry streams;
		private IChannelScheduler chunks;
		private IListenerRegistry tracks;
		private IOwnershipUpdater items;
		private IItemMapper segments;
		private ArchiveLoad stamp;
		private IHandleTable initializer;
		private IRecordIndex settings;
		private ArchiveCallbacks callbacks;
		private ThinningDecider identity;
		private int sequence;

		public System.Guid FileId()
		{
			return this.fileId;
		}

		private void SetFileId(System.Guid value)
		{
			this.fileId = value;
		}

		public IArchiveRepository Metadata()
		{
			return this.metadata;
		}

		private void SetMetadata(IArchiveRepository value)
		{
			this.metadata = value;
		}

		public WriteSynchronizerRegistry Streams()
		{
			return this.streams;
		}

		private void SetStreams(WriteSynchronizerRegistry value)
		{
			this.streams = value;
		}

		public IChannelScheduler Chunks()
		{
			return this.chunks;
		}

		private void SetChunks(IChannelScheduler value)
		{
			this.chunks = value;
		}

		public IListenerRegistry Tracks()
		{
			return this.tracks;
		}

		private void SetTracks(IListenerRegistry value)
		{
			this.tracks = value;
		}

		public IOwnershipUpdater Items()
		{
			return this.items;
		}

		private void SetItems(IOwnershipUpdater value)
		{
			this.items = value;
		}

		public IItemMapper Segments()
		{
			return this.segments;
		}

		private void SetSegments(IItemMapper value)
		{
			this.segments = value;
		}

		public ArchiveLoad Stamp()
		{
			return this.stamp;
		}

		private void SetStamp(ArchiveLoad value)
		{
			this.stamp = value;
		}

		public IHandleTable Initializer()
		{
			return this.initializer;
		}

		private void SetInitializer(IHandleTable value)
		{
			this.initializer = value;
		}

		public IRecordIndex Settings()
		{
			return this.settings;
		}

		private void SetSettings(IRecordIndex value)
		{
			this.settings = value;
		}

		public ThinningDecider Identity()
		{
			return this.identity;
		}

		private void SetIdentity(ThinningDecider value)
		{
			this.identity = value;
		}

		public int Sequence()
		{
			return this.sequence;
		}

		private void SetSequence(int value)
		{
			this.sequence = value;
		}

		public ArchiveCallbacks Callbacks()
		{
			return this.callbacks;
		}

		private void SetCallbacks(ArchiveCallbacks value)
		{
			this.callbacks = value;
		}

        /// <summary>
        /// Stores each argument through its private setter with no validation, so a null only
        /// surfaces later when the matching getter's result is used.
        /// </summary>
        public ArchiveFile(System.Guid fileId, IArchiveRepository metadata, WriteSynchronizerRegistry streams, IChannelScheduler chunks, IListenerRegistry tracks, IOwnershipUpdater items, IItemMapper segments, ArchiveLoad stamp, IHandleTable initializer, IRecordIndex settings, ArchiveCallbacks callbacks, int sequence, ThinningDecider identity)
        {
            this.SetFileId(fileId);
            this.SetMetadata(metadata);
            this.SetStreams(streams);
            this.SetChunks(chunks);
            this.SetTracks(tracks);
            this.SetItems(items);
            this.SetSegments(segments);
            this.SetStamp(stamp);
            this.SetInitializer(initializer);
            this.SetSettings(settings);
            this.SetIdentity(identity);
            this.SetSequence(sequence);
            this.SetCallbacks(callbacks);
        }

		/// <summary>
		/// Asks the listener registry for the keys of this file's id on every call, so the
		/// collection is not cached here.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<ArchiveCommon.ArchiveKey> GetItems()
		{
			return this.Tracks().GetPermissions(this.FileId());
		}
	}

	/// <summary>
	/// Значение для каждого значимого изменения в записи (добавлен фрагмент или изменились временные границы архива), с отметкой о времени
	/// </summary>
	class TimedLink
	{
		public readonly ArchiveKey Link;
		public readonly System.DateTime Timestamp;

		public TimedLink(ArchiveKey link, System.DateTime timestamp)
		{
			this.Link = link;
			this.Timestamp = timestamp;
		}
	}

	/// <summary>
	/// инкремент
	/// </summary>
	class FileLinkBuilder
	{
		public DateRange[] Samples;
		public TimedPosition[] Segments;
		public HeaderInfo Header;
		/// <summary>
		/// Stays true only until the first Record call, which moves the start offset in Header.Name
		/// onto the first written block.
		/// </summary>
		private bool isFirstRecord = true;

		/// <summary>
		/// Starts with empty arrays, so a builder that never received a frame yields an empty
		/// directory.
		/// </summary>
		public FileLinkBuilder(HeaderInfo header)
		{
			this.Samples = new DateRange[0];
			this.Segments = new TimedPosition[0];
			this.Header = header;
		}

		/// <summary>
		/// Both steps use the same time, so a frame always touches the header and the sample
		/// ranges, while a segment is added only for non-delta frames.
		/// </summary>
		public void Record(bool isDeltaFrame, System.DateTime time, long offset) {
			this.RecordSegment(isDeltaFrame, time, offset);
			this.RecordSample(time);
		}

        private void RecordSegment(bool isDeltaFrame, System.DateTime time, long offset) {
            TimedPosition position = new TimedPosition(time, offset);
            // On the first frame, Header.Name keeps its time but takes this frame's offset, so the
            // start points at real data.
            if (this.isFirstRecord) {
                this.Header = new HeaderInfo(new TimedPosition(this.Header.Name.Time, offset), this.Header.Category, this.Header.Length, this.Header.FileId, this.Header.FolderId, this.Header.Attributes);
            }
            this.isFirstRecord = false;
            // Header.Category always becomes the latest (time, offset); OpenEntry reads it as the
            // last written position for its time-jump check.
            this.Header = new HeaderInfo(this.Header.Name, position, this.Header.Length, this.Header.FileId, this.Header.FolderId, this.Header.Attributes);
            // Delta frames update the header only, so segments list only frames that can start
            // playback.
            if (isDeltaFrame) {
                return;
            }

            TimedPosition[] segments = this.Segments;
            int count = segments.Length;

            // With fewer than two segments there is nothing to compare against, so the position is
            // always appended.
            if (count < 2) {
                this.AppendSegment(count, position);
                return;
            }

            // Compares with the second-to-last entry, so a key frame less than 3 s from it
            // replaces the last entry instead of adding one. Example: [0s, 2s] plus 4s gives [0,
            // 2, 4], since 4 is not under 3; plus 5s gives [0, 2, 4, 5]; plus 6s gives [0, 2, 4,
            // 6], since 6 is within 2 s of 4.
            if (Math.Abs((segments[segments.Length - 2].Time - time).TotalSeconds) < 3) {
                segments[segments.Length - 1] = position;
                return;
            }

            this.AppendSegment(count, position);
        }

        /// <summary>
        /// Keeps a list of continuous time ranges: a frame within 3 s of the last range's End
        /// stretches that range, and a frame further away opens a new one.
        /// </summary>
        private void RecordSample(System.DateTime time) {
            DateRange[] samples = this.Samples;
            if (samples.Length < 1) {
                this.AppendSample(time);
                return;
            }

            // Example: last range [10:00:00, 10:00:02]; a frame at 10:00:04 has a 2 s gap, so End
            // becomes 10:00:04; a frame at 10:00:09 has a 5 s gap, so a new range [10:00:09,
            // 10:00:09] is started. The gap is absolute, so an earlier time also counts.
            if (Math.Abs((samples.Last().End - time).TotalSeconds) < 3) {
                samples[samples.Length - 1] = new DateRange(samples.Last().Start, time);
                return;
            }

            this.AppendSample(time);
        }

        /// <summary>
        /// Allocates a new array one longer and copies into it, so arrays taken earlier keep their
        /// old length.
        /// </summary>
        private void AppendSegment(int count, TimedPosition position) {
			TimedPosition[] result = new TimedPosition[count + 1];
			Array.Copy(this.Segments, result, count);
			result[count] = position;
			this.Segments = result;
		}

        private void AppendSample(System.DateTime time) {
			DateRange[] samples = this.Samples;
			DateRange[] result = new DateRange[samples.Length + 1];
			Array.Copy(samples, result, samples.Length);
			result[samples.Length] = new DateRange(time, time);
			this.Samples = result;
		}
	}

	class StreamMediaWriter : MediaFileWriterBase
	{
		private readonly IArchiveWriter writerStream;

		/// <summary>
		/// The base constructor runs first and reads pointer.Container.FileHeader before
		/// writerStream is checked.
		/// </summary>
		public StreamMediaWriter(ArchivePointer pointer, IArchiveWriter writerStream, ArchiveKeys.IChunkAllocator allocator, IHandleTable handleTable) : base(pointer, allocator, handleTable)
		{
            if (writerStream == null) {
                throw new ArgumentNullException("writerStream");
            }

            this.writerStream = writerStream;
		}

		public override void Dispose()
        {
            this.CloseFileForWriting2();
        }

		protected IArchiveWriter WriterStream()
		{
			return this.writerStream;
		}

		/// <summary>
		/// The base step registers the directory under the lock if it is not current, and only then
		/// is the stream disposed.
		/// </summary>
		protected override void CloseFileForWriting2()
        {
            base.CloseFileForWriting2();
            this.WriterStream().Dispose();
        }

		/// <summary>
		/// The returned stream position becomes the base's writePosition, so it is where the next
		/// block will start.
		/// </summary>
		protected override long WriteMediaHeaderAndPayload(byte[] headerAndPayloadBytes, int offset, int count)
        {
            this.WriterStream().WriteBuffer(headerAndPayloadBytes, offset, count);
            return this.WriterStream().Position();
        }

		protected override long WriteMediaHeader(byte[] header)
		{
			this.WriterStream().WriteBuffer(header, 0, header.Length);
			return this.WriterStream().Position();
		}

        /// <summary>
        /// Rounds the current position up to a multiple of 524288 bytes, sets the stream length to
        /// that, and reports capacity minus that length as freed. It then stores the aligned length
        /// in the entry record's header. Example: position 1,000,000 aligns to 1,048,576; with a
        /// capacity of 4,194,304, freedBytes is 3,145,728.
        /// </summary>
        public override void GetPosition(out long freedBytes) {
			long capacity = this.WriterStream().Capacity();
			long alignedLength = Alignment.AlignUp(this.writerStream.Position(), 524288);
			this.WriterStream().SetLength(alignedLength);
			freedBytes = capacity - alignedLength;

			EntryRecord entry = EntryRecord.Read(this.Current().Address);

			HeaderInfo header = entry.FileHeader;
			HeaderInfo updatedHeader = new HeaderInfo(header.Name, header.Category, alignedLength, header.FileId, header.FolderId, header.Attributes);
			EntryRecord.Write(this.Current().Address, entry.FileInitializer, entry.GetStatus(), updatedHeader);
		}

		/// <summary>
		/// An exact fit up to capacity still counts as space.
		/// </summary>
		protected override bool HasSpaceToWrite(int count)
		{
			return count + this.WriterStream().Position() <= this.WriterStream().Capacity();
		}
	}

	abstract class MediaFileWriterBase : IFrameEnumerator, System.IDisposable
	{
		/// <summary>
		/// Stays -1 until a chunk is written, and is passed to ChunkWriter2 as the previous block's
		/// offset.
		/// </summary>
		private long lastBlockOffset = -1L;
		/// <summary>
		/// MinValue means nothing has been offered yet, and HasMore then returns false.
		/// </summary>
		private System.DateTime lastWriteTime = System.DateTime.MinValue;
		protected readonly IHandleTable handleTable;
		private bool isClosed;
		/// <summary>
		/// Zero means the file header has not been written; after that it is the stream offset
		/// where the next chunk goes.
		/// </summary>
		private long writePosition;
		private readonly object syncRoot = new System.Object();
		private readonly ArchivePointer pointer;
		private readonly FileLinkBuilder linkBuilder;
		private readonly ArchiveKeys.IChunkAllocator allocator;
		/// <summary>
		/// Interval state that TimeHelper.CheckInterval reads and updates to pace directory
		/// updates.
		/// </summary>
		private int flushCounter;
		/// <summary>
		/// Cleared after each recorded chunk and set by UpdateDirectory, so closing only registers
		/// again when something changed since the last update.
		/// </summary>
		private bool isDirectoryUpdated;

		public ArchivePointer Current()
		{
			return this.pointer;
		}

		public bool IsEndOfStream()
		{
			return this.isClosed;
		}

		public abstract void GetPosition(out long freedBytes);

		protected MediaFileWriterBase(ArchivePointer pointer, ArchiveKeys.IChunkAllocator allocator, IHandleTable handleTable)
		{
			// The builder starts from the container's stored header, and its Header later replaces
			// that header in the entry record.
			this.linkBuilder = new FileLinkBuilder(pointer.Container.FileHeader);
			this.pointer = pointer;
			this.allocator = allocator;
			this.handleTable = handleTable;
		}

        /// <summary>
        /// The whole call runs under syncRoot, so chunks are written, indexed and published one at
        /// a time. lastWriteTime is set first, even when the chunk is then rejected.
        /// </summary>
        public WriteOutcome2 OpenEntry(ChunkSource source) {
            lock (this.syncRoot) {
                ArchiveCommon.ChunkReader reader = source.Reader;
                ArchiveCommon.ChunkInfo info = reader.Info;
                this.lastWriteTime = System.DateTime.UtcNow;

                DateTime timestamp;
                bool isTimeOffsetAbnormal;
                SlowOperationLogger logger;
                WriteOutcome2 result;
                EntryRecord entry;

                // Applies only after the header is written. A chunk more than 20 minutes from the
                // last recorded position, either way, is rejected. Example: last 10:00, chunk
                // 10:25, giving 25 > 20 and AbnormalTimeOffset.
                if (this.writePosition > 0L) {
                    ref readonly System.DateTime chunkTime = ref info.Timestamp;
                    TimedPosition lastPosition = this.linkBuilder.Header.Category;
                    System.TimeSpan offset = chunkTime.Subtract(lastPosition.Time);
                    isTimeOffsetAbnormal = System.Math.Abs(offset.TotalMinutes) > 20;
                } else {
                    isTimeOffsetAbnormal = false;
                }

                // The directory is published but the file stays open. This check comes before
                // isClosed, so a closed writer can still return AbnormalTimeOffset.
                if (isTimeOffsetAbnormal) {
                    this.UpdateDirectory();
                    return new WriteOutcome2(WritingStatuses.AbnormalTimeOffset);
                }

                if (this.isClosed) {
                    return new WriteOutcome2(WritingStatuses.FileAlreadyClosedForWriting);
                }

                timestamp = info.Timestamp;
                // The first chunk writes the serialized header, and the position after it becomes
                // the first block's offset.
                if (this.writePosition == 0L) {
                    byte[] header = this.SerializeHeader();
                    this.writePosition = this.WriteMediaHeader(header);
                }

                logger = new SlowOperationLogger(1500);
                logger.Start("");
                // The chunk bytes are built from the current write position and the previous block
                // offset, and they are disposed when the block ends.
                using (ArchiveKeys.ChunkBytes chunk = ChunkWriter2.WriteChunk(source, this.writePosition, this.lastBlockOffset, this.allocator)) {
                    logger.Stop("MediaHeaderUtils.GetMediaHeaderAndPayloadBytes");
                    logger.Start("");
                    bool hasSpace = this.HasSpaceToWrite(chunk.Length());
                    logger.Stop("HasSpaceToWriteBytes ");
                    // Without space, the chunk is dropped and the file is closed. UpdateDirectory
                    // runs first, so the directory check in CloseFileForWriting2 then returns
                    // early.
                    if (!hasSpace) {
                        this.isClosed = true;
                        this.UpdateDirectory();
                        logger.Start("");
                        this.CloseFileForWriting2();
                        logger.Stop("CloseFileForWriting()");
                        return new WriteOutcome2(WritingStatuses.FileAlreadyClosedForWriting);
                    }

                    // Offset and length are captured before the write moves writePosition on to
                    // the next block's start.
                    result = new WriteOutcome2(WritingStatuses.Success, new BlockInfo(this.writePosition, chunk.Length(), this.pointer.Container.FileInitializer));
                    long blockOffset = this.writePosition;
                    logger.Start("");
                    this.writePosition = this.WriteMediaHeaderAndPayload(chunk.Buffer(), chunk.Offset(), chunk.Length());
                    logger.Stop("WriteMediaHeaderAndPayload");
                    this.lastBlockOffset = blockOffset;
                }

                logger.Start("");
                // lastBlockOffset now holds this chunk's start, so the builder indexes the chunk
                // just written.
                this.linkBuilder.Record(reader.IsDeltaFrame(), timestamp, this.lastBlockOffset);
                this.isDirectoryUpdated = false;
                // The directory is registered only when the interval has passed, while the entry
                // record's header is rewritten for every chunk.
                if (ArchiveCommon.TimeHelper.CheckInterval(ref this.flushCounter, 1000d))
                {
                    this.UpdateDirectory();
                }
                entry = EntryRecord.Read(this.pointer.Address);
                EntryRecord.Write(this.pointer.Address, entry.FileInitializer, entry.GetStatus(), this.linkBuilder.Header);
                logger.Stop("_fileLinksUpdater.Update");

                return result;
            }
        }

        /// <summary>
        /// Callers hold syncRoot. It registers a new directory built from the builder's current
        /// segment and sample arrays under the pointer's address.
        /// </summary>
        private void UpdateDirectory()
        {
            this.isDirectoryUpdated = true;
            this.handleTable.Register(this.pointer.Address, new ArchiveDirectory(this.linkBuilder.Segments, this.linkBuilder.Samples));
        }

		/// <summary>
		/// True once something was offered and 120000 ms have passed since the last OpenEntry call.
		/// </summary>
		public bool HasMore()
		{
			return (this.lastWriteTime != System.DateTime.MinValue) && ArchiveCommon.TimeHelper.IsTimeoutExpired(System.DateTime.UtcNow, this.lastWriteTime, 120000, true);
		}

		public abstract void Dispose();

		/// <summary>
		/// Skips the update when the directory already reflects the last recorded chunk.
		/// </summary>
		protected virtual void CloseFileForWriting2()
        {
            lock (this.syncRoot) {
                if (this.isDirectoryUpdated) {
                    return;
                }
                this.UpdateDirectory();
            }
        }

        private byte[] SerializeHeader()
        {
            // The buffer is sized from the header's own ComputeSize, so the serializer fills
            // exactly that many bytes.
            byte[] buffer = new byte[this.linkBuilder.Header.ComputeSize()];
            BinarySerializer.WriteFileHeader(this.linkBuilder.Header, buffer, 0);
            return buffer;
        }

		protected abstract long WriteMediaHeaderAndPayload(byte[] headerAndPayloadBytes, int offset, int count);

		protected abstract long WriteMediaHeader(byte[] header);

		protected abstract bool HasSpaceToWrite(int count);
	}

	/// <summary>
	/// Блок метаинформации. Каждый фрагмент архива (каждый блок кадров и т.д.) заканчивается блоком метаинформации.
	/// Можно рассмотреть как заголовок перед следующим за ним фрагментом архива.
	/// А можно представлять, как сопровождающие сведения, описывающие ВЕСЬ ПРЕДЫДУЩИЙ фрагмент архива.
	/// </summary>
	class BlockInfo
	{
		public readonly long Offset;
		public readonly long Length;
		public readonly FileLocation Initializer;

		/// <summary>
		/// Status-only results use this, so an empty block has zero offset, zero length and a
		/// default location.
		/// </summary>
		public BlockInfo() : this(0L, 0L, default(FileLocation))
		{
		}

		public BlockInfo(long offset, long length, FileLocation initializer)
		{
			this.Offset = offset;
			this.Length = length;
            this.Initializer = initializer;
		}

		// ReSharper disable InconsistentNaming
		public static readonly byte[] Signature = new byte[] { 95, 218, 223, 101, 65, 223, 163, 219, 20, 226, 119, 124, 249, 6, 155, 115, 116, 28, 99, 213, 195, 234, 175, 23, 117, 243, 155, 71, 0, 26, 26, 112 };

        /// <summary>
        /// The location's size plus 16 bytes plus the signature's bytes.
        /// </summary>
        public static int HeaderSize()
        {
            return FileLocation.ComputeSize() + 16 + Signature.Length;
        }

        /// <summary>
        /// Matches only when the byte count equals HeaderSize exactly and the leading bytes equal
        /// Signature, byte by byte.
        /// </summary>
        public static bool MatchesSignature(ArchiveKeys.ChunkBytes bytes)
        {
            if (bytes.Length() != HeaderSize())
            {
                return false;
            }
            for (int index = 0; index < Signature.Length; index++)
            {
                if (Signature[index] != bytes[index])
                {
                    return false;
                }
            }
            return true;
        }
    }

	class StorageContainerAdapter : IDriveManager
    {
		protected readonly object lockObject = new object();
		private readonly IArchiveContext storageContainer;

        public StorageContainerAdapter(IArchiveContext storageContainer) {
            if (storageContainer == null) {
                throw new ArgumentNullException("storageContainer");
            }
            this.storageContainer = storageContainer;
        }

        public void Assign(ArchiveCommon.ChunkReader reader) {
			this.storageContainer.Assign(reader);
		}

		/// <summary>
		/// Waits up to 20000 by default, and the context decides what the timeout means.
		/// </summary>
		public bool Reserve(System.Guid id, int timeout = 20000)
		{
			return this.storageContainer.Reserve(id, timeout);
		}

        /// <summary>
        /// Builds a new reader over the context on every call, with the direction given by forward.
        /// </summary>
        public ArchiveCommon.ILayerSource<ArchiveCommon.ArchiveKey> Search(ArchiveCommon.ArchiveKey key, bool forward) {
			return new LayeredFragmentReader(key, this.storageContainer, forward);
		}

        public void Start() {
			this.storageContainer.Start();
		}

        public void Stop() {
			this.storageContainer.Stop();
		}

        public System.Collections.Generic.IEnumerable<ArchiveCommon.ArchiveRange> Enumerate() {
            // Ranges come straight from the context's repository, with no locking here.
            return this.storageContainer.Repository().Enumerate();
		}

        public void Flush() {
			this.storageContainer.Flush();
		}

        public ArchiveCommon.ArchiveCursor OpenCursor() {
			return this.storageContainer.OpenCursor();
		}
	}

	class WriteResult
	{
		public readonly WriteStatus Status;
		public readonly BlockInfo Info;

        public WriteResult(WriteStatus res) : this(res, new BlockInfo()) {
        }

        public WriteResult(WriteStatus res, BlockInfo p) {
            this.Status = res;
            this.Info = p;
        }
	}

	struct WriteOutcome2
	{
		public readonly WritingStatuses Status;
		public readonly BlockInfo Info;

        /// <summary>
        /// Gives status-only outcomes an empty BlockInfo instead of null, so Info can be read
        /// without a null check.
        /// </summary>
        public WriteOutcome2(WritingStatuses status) : this(status, new BlockInfo()) {
        }

        public WriteOutcome2(WritingStatuses status, BlockInfo info) {
            this.Status = status;
			this.Info = info;
        }
	}

	public class ArchiveCallbacks
	{
		public readonly Action OnCompleted;
		public readonly Action<Guid, MediaTypes, int> OnMediaWritten;

		/// <summary>
		/// Stores both delegates as given, so either may be null.
		/// </summary>
		public ArchiveCallbacks(Action onCompleted, Action<Guid, MediaTypes, int> onMediaWritten)
		{
			OnCompleted = onCompleted;
			OnMediaWritten = onMediaWritten;
		}
	}
}
