/*
 * Locates and streams archived chunks from a single archive file. An open session is served by
 * searching the file's headers in time order. FileReaderBase.OpenSession uses
 * ChunkSearcher.TrySeek to find the starting header and loads the first chunk sequence. It then
 * hands out a ContinuousFileReader that calls back into ReadNextChunks for each later batch, and
 * the header last read there is the cursor between batches. ChunkSearcher walks headers through
 * the subclass's GetChunkHeader delegate, jumps between Handle().Names entries when the interval
 * is large or a read fails, and limits all failures to ten per search.
 */
namespace ArchiveStorage 
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using ArchiveStorage;

	using Gardalor.NewArchive;

	//////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////

	internal abstract class FileReaderBase :
	IArchiveSession, IDisposable
	{
		//////////////////////////////////////////////////////////////////////

		[System.Runtime.CompilerServices.SpecialName]
		public abstract ArchivePointer Root ();

		/// <summary>
		/// The searcher reads Names from the returned value as the list of time-stamped jump points
		/// within the file.
		/// </summary>
		public abstract ArchiveDirectory Handle ();

		//////////////////////////////////////////////////////////////////////

		protected readonly IHandleTable Archive;

		//////////////////////////////////////////////////////////////////////

		protected bool IsDisposed;

		/// <summary>
		/// The one session currently handed out; opening a new session or disposing this object
		/// disposes it first.
		/// </summary>
		private ContinuousFileReader currentReader;

		//////////////////////////////////////////////////////////////////////

		protected FileReaderBase (
			IHandleTable archive, 
			Dictionary<Guid, FileIndexResolver> dependencies) 
		{
			// The dependency map is only stored here; derived readers use it through the protected
			// field.
			Archive = archive;

			Dependencies = dependencies;
		}

		//////////////////////////////////////////////////////////////////////

		public IFileReaderSession OpenSession(DateTime time, 
			SearchTypes type, bool increaseCount)
		{
			// syncRoot serializes OpenSession, ReadNextChunks and Dispose, so a batch read never
			// overlaps a reopen or disposal.
			lock (syncRoot)
			{
				if (IsDisposed)
				{
					throw new ObjectDisposedException(
						nameof(FileReaderBase));
				}

				// Only one session is live at a time; the previous reader is disposed before any
				// new one, including an error reader, is created.
				if (currentReader != null) {
					currentReader.Dispose ();
					currentReader = null;
				}

				// A file whose root entry is marked for deletion produces an error session without
				// any disk search.
				if (EntryRecord.Read(Root().Address)
					.GetStatus() == FileStatuses.WaitingDeletion)
				{
					return CreateErrorReader();
				}

				ArchiveHeader fileHeader;

				// Shared by ref through every header read in the seek; each failed read adds one.
				int retries = 0;

				if (!ChunkSearcher.TrySeek(
					time, type, GetChunkHeader, out fileHeader, 
					ref retries, this, Archive))
				{
					// A failed seek is an error only after ten failed reads; otherwise the time
					// simply lies outside what this file can serve, reported as end of file.
					return (retries >= 10) ?
						CreateErrorReader () : CreateEndOfFileReader ();
				}

				try
				{
					// Loads the chunk at the found header plus the chunks it depends on; the
					// returned status and chunk groups become the session's first batch.
					var framesInformation = ChunkDependencyLoader
						.ReadChunkSequence (fileHeader, GetChunkHeader, ReadChunk, increaseCount);

					// ReadNextChunks is passed in so the session can request further batches from
					// this object.
					currentReader = new ContinuousFileReader (ReadNextChunks);

					currentReader.ReadingStatus = framesInformation.Status;

					currentReader.Segments = framesInformation.Chunks;

					// Seeds the cursor that ReadNextChunks continues from; an empty chunk list
					// makes this index throw, which the catch below turns into an error session.
					lastReadChunkHeader = currentReader.Segments[0].
						Head.Header;

					return currentReader;
				}
				catch (Exception ex)
				{
					ArchiveLogs.ErrorLog.Error (ex, 
						"Could not read dependencies from the disk.");

					return CreateErrorReader ();
				}
			}
		}

		/// <summary>
		/// Fills one batch of FramesCount chunk groups, starting after lastReadChunkHeader and
		/// moving in the request's direction. The cursor advances on every header found, including
		/// those that are skipped, so the next batch resumes where this one stopped.
		/// </summary>
		private void ReadNextChunks (ArchiveCommon.ChunkRequest mediaReadParams)
		{
			lock (syncRoot) {
				if (IsDisposed)
				{
					throw new ObjectDisposedException (
						"FileRaederBase");
				}

				if (lastReadChunkHeader == null) {
					throw new System.Exception ("_lastReadChunkHeader");
				}

				if (mediaReadParams == null) {
					throw new System.ArgumentNullException (nameof (mediaReadParams));
				}

				var nFramesLength = mediaReadParams.FramesCount;

				if (nFramesLength < 1) {
					throw new System.ArgumentOutOfRangeException (nameof (mediaReadParams));
				}

				ChunkGroup[] frames = new ChunkGroup[nFramesLength];

				// The fresh array is attached before filling, so slots that are never reached stay
				// null; an early return leaves a partly filled batch.
				currentReader.Segments = frames;

				// Counts both header-search failures (through FindChunkHeader) and chunk-read
				// failures; ten of them end the batch.
				int errors = 0;
				int i = 0;

				while (i < nFramesLength && errors < 10) {
					// Deletion is checked on every step, so a file marked mid-batch stops the read
					// with an error status.
					if (EntryRecord.Read (Root ().Address).GetStatus () == FileStatuses.WaitingDeletion) {
						currentReader.ReadingStatus = FileReadingStatuses.ReadErrorOccured;
						return;
					}

					// The previous chunk's timestamp lets ReadHeader skip fragments that are too
					// close; it is null for the first slot, which has no predecessor in this
					// batch.
					DateTime? time = null;

					if (i > 0)
						time = frames[i - 1].Head.Chunk
							.Reader.Info.Timestamp;

					lastReadChunkHeader = ChunkSearcher.FindChunkHeader (lastReadChunkHeader, mediaReadParams, GetChunkHeader, this, Archive, time, ref errors);

					// A null header means the search ran past the file's end or used up its error
					// budget.
					if (lastReadChunkHeader == null)
						break;

					// For backward reads or key-frame-only reads, headers reporting a non-zero
					// entry count are passed over and only zero-count headers are loaded.
					var needToGetData = mediaReadParams.IsForward == false ||
						mediaReadParams.KeyFramesOnly == true;

					var timeNeedScipData = false;

					// Drops a header closer in time than MinIntervalMs to the last kept chunk:
					// with a previous chunk at 10:00:00.000, a header at 10:00:00.300 and
					// MinIntervalMs 500, 300 < 500 so it is skipped.
					if (i > 0)
						timeNeedScipData =
							Math.Abs (frames[i - 1].Head.Chunk
								.Reader.Info.Timestamp.Subtract (
									lastReadChunkHeader.GetTimestamp ()).TotalSeconds) * 1000
							< mediaReadParams.MinIntervalMs;

					// Skipping does not advance i, so the slot is filled by a later header.
					if ((needToGetData &&
						lastReadChunkHeader.GetEntryCount () > 0) || timeNeedScipData)
						continue;

					try
					{
						frames[i] = new ChunkGroup { Head = ReadChunk (lastReadChunkHeader.FilePosition) };
						// i advances only on a successful read; a failed read keeps the slot and
						// retries with the next header.
						i++;
					}
					catch (Exception error)
					{
						ArchiveLogs.ErrorLog.Error (error,
							"Could not read the data from the disk.");

						errors++;
					}
				}

				FileReadingStatuses status;
				// A full batch is Success; otherwise ten errors mean ReadErrorOccured, and any
				// other shortfall (null header) means end of file.
				if (i == nFramesLength)
					status = FileReadingStatuses.Success;
				else if (errors >= 10)
					status = FileReadingStatuses.ReadErrorOccured;
				else
					status = FileReadingStatuses.ReachEndOfFile;

				currentReader.ReadingStatus = status;
			}
		}

		//////////////////////////////////////////////////////////////////////

		private IFileReaderSession CreateEndOfFileReader ()
		{
			// Stored as currentReader so the next OpenSession or Dispose disposes it; it carries
			// no segments.
			currentReader = new ContinuousFileReader (ReadNextChunks);

			currentReader.ReadingStatus = FileReadingStatuses.ReachEndOfFile;

			return currentReader;
		}

		private IFileReaderSession CreateErrorReader ()
		{
			currentReader = new ContinuousFileReader (ReadNextChunks);

			currentReader.ReadingStatus = FileReadingStatuses.ReadErrorOccured;

			return currentReader;
		}

		//////////////////////////////////////////////////////////////////////

		public virtual void Dispose ()
		{
			// Repeated calls after the first return without effect.
			lock (syncRoot) {
				if (IsDisposed) {
					return;
				}

				if (currentReader != null) {

					currentReader.Dispose ();
					currentReader = null;
				}

				IsDisposed = true;
			}
		}

		//////////////////////////////////////////////////////////////////////

		protected readonly object syncRoot = new object ();

		/// <summary>
		/// Cursor for ReadNextChunks; OpenSession sets it to the first chunk's header and each
		/// batch step moves it.
		/// </summary>
		private ArchiveHeader lastReadChunkHeader;

		protected Dictionary<Guid, FileIndexResolver> Dependencies;

		/// <summary>
		/// Supplied by the derived reader and passed as a delegate into ChunkSearcher and
		/// ChunkDependencyLoader, so every header and chunk read goes through these two methods.
		/// </summary>
		protected abstract ArchiveHeader GetChunkHeader (long filePosition);

		protected abstract ItemSnapshot ReadChunk (long filePosition);
	}

    internal class ChunkSearcher
    {
        /// <summary>
        /// Finds the header after the given one: forward starts from its next-file position,
        /// backward from its data offset. The header's own FilePosition is the base for fragment
        /// jumps when the interval is large.
        /// </summary>
        public static ArchiveHeader FindChunkHeader(ArchiveHeader header,
                ArchiveCommon.ChunkRequest request,
                ChunkSearcher.ChunkHeaderReader fileReader,
                IArchiveSession session, IHandleTable archive, DateTime? previousTime, ref int errors)
        {
            var offset = request.IsForward ?
                      header.GetNextFilePosition() :
                      header.GetDataOffset();

            return ReadHeader(header.FilePosition, offset,
                request.IsForward, request.MinIntervalMs,
                fileReader, session, previousTime, ref errors);
        }

        /// <param name="time">Время, к которому необходимо получить фрагмент</param>
        /// <param name="type">Тип поиска</param>
        /// <param name="fileReader">Читатель файлов - внутренний метод чтения</param>
        /// <param name="fileHeader">Найденый заголовок</param>
        /// <param name="retries">Количество попыток неудачного получения заголовка файла</param>
        public static bool TrySeek(DateTime time, SearchTypes type,
            ChunkSearcher.ChunkHeaderReader fileReader,
            out ArchiveHeader fileHeader, ref int retries, IArchiveSession session, IHandleTable archive)
        {
            // Picks a starting fragment from Names, then walks headers from it until one satisfies
            // the search type. Forward covers Forward, NearestKeyForward and every no-limit type,
            // so no-limit searches always walk forward.
            fileHeader = null;

            var info = session.Root();

            var isForward = type == SearchTypes.Forward || type == SearchTypes.NearestKeyForward ||
                            SearchRangeHelper.IsNoLimit(type);

            #region Пропуск файла потому что не попадает в интервалы

            if (!IsInRange(info, time, type))
                return false;

            // Without a matching fragment, the walk starts at FileHeader.Name's offset going
            // forward, or Category's going backward.
            var fileInfo = EntryRecord.Read(info.Address).FileHeader;

            var headerOffset = isForward ?
                fileInfo.Name :
                fileInfo.Category;

            //Поиск фрагмента 

            var fragments = isForward ?
                session.Handle().Names.Reverse().ToList() :
                session.Handle().Names.ToList();

            // Forward scans Names in reverse and takes the first entry at or before the time;
            // backward scans in order and takes the first at or after it.
            foreach (var fragment in fragments)
            {
                if (isForward && (fragment.Time <= time) ||
                    !isForward && (fragment.Time >= time))
                {
                    // ImportantData reads the header at the matched fragment directly, or at the
                    // last entry of the scanned list if none matched, without walking further.
                    if (type == SearchTypes.ImportantData)
                    {
                        fileHeader = ReadHeaderAt(fragment.Offset, isForward, fileReader, ref retries, session);

                        return fileHeader != null;
                    }

                    headerOffset = fragment;

                    break;
                }
            }

            if (type == SearchTypes.ImportantData)
            {
                if (fragments.Any())
                {
                    var lastFragment = fragments.Last();

                    fileHeader = ReadHeaderAt(lastFragment.Offset, isForward, fileReader, ref retries, session);

                    return fileHeader != null;
                }

                return false;
            }

            if (!SearchRangeHelper.IsNoLimit(type))
            {
                var position = headerOffset.Offset;

                // Stops on ten failed reads or once the position is -1 or past Category's offset.
                while (retries < 10 && !IsPastEnd(info, position))
                {
                    var candidate = ReadHeaderAt(position, isForward, fileReader, ref retries, session);

                    if (candidate == null) {
                        break;
                    }

                    // For NearestKeyForward and Keyframe an exact timestamp match is accepted;
                    // otherwise only a header strictly after (forward) or before (backward) the
                    // time ends the walk.
                    if (candidate.GetTimestamp() == time &&
                            (type == SearchTypes.NearestKeyForward || type == SearchTypes.Keyframe))
                    {
                        fileHeader = candidate;
                        break;
                    }

                    if (candidate.GetTimestamp() > time && isForward
                        || candidate.GetTimestamp() < time && !isForward)
                    {
                        fileHeader = candidate;
                        break;
                    }

                    // Forward steps use GetNextFilePosition, backward steps GetDataOffset.
                    position = isForward ? candidate.GetNextFilePosition() : candidate.GetDataOffset();
                }
            }
            else
            {
                // No-limit search keeps the header nearest in absolute time and stops once
                // distances grow in the walk direction. With time 10:00:05 and headers at
                // 10:00:03, 10:00:06 and 10:00:09, the best becomes 2 s, then 1 s; at 4 s the walk
                // is moving away, so it stops and returns 10:00:06.
                var bestDistance = TimeSpan.MaxValue;

                var position = headerOffset.Offset;

                while (retries < 10 && !IsPastEnd(info, position))
                {
                    var candidate = ReadHeaderAt(position, isForward, fileReader, ref retries, session);

                    if (candidate == null) {
                        break;
                    }

                    var difference = candidate.GetTimestamp().Subtract(time);

                    // The first candidate is always taken, so any readable header yields a result.
                    if (fileHeader == null || difference.Duration() < bestDistance)
                    {
                        fileHeader = candidate;
                        bestDistance = difference.Duration();
                    }

                    var movingAway = isForward && difference.TotalMilliseconds > 0
                        || !isForward && difference.TotalMilliseconds < 0;

                    if (difference.Duration() > bestDistance && movingAway)
                    {
                        break;
                    }

                    position = isForward ? candidate.GetNextFilePosition() : candidate.GetDataOffset();
                }
            }

            #endregion

            return fileHeader != null;
        }

        public delegate ArchiveHeader ChunkHeaderReader(long filePosition);

        public delegate ItemSnapshot ChunkReader(long filePosition);

        /// <summary>
        /// Reads one header near offset, falling back to later Names entries when reads fail. With
        /// minIntervalMs above 400, it starts at the Names entry after currentPosition instead of
        /// offset. It also skips entries closer than minIntervalMs to previousTime and accepts only
        /// headers whose entry count is zero.
        /// </summary>
        private static ArchiveHeader ReadHeader(long currentPosition, long offset,
                bool isForward, int minIntervalMs,
                ChunkSearcher.ChunkHeaderReader fileReader, IArchiveSession session,
                DateTime? previousTime, ref int errors)
        {
            bool skipEnabled = minIntervalMs > 400;

            TimedPosition position;
            if (skipEnabled)
            {

                if (!TryGetNextPosition(currentPosition, isForward, session,
                        out position)) {
                    return null;
                }
            }
            else
                position = new TimedPosition(DateTime.MinValue, offset);

            #region magic

            while (errors < 10)
            {
                // The file's end is reread from the root entry on each step.
                if (IsPastEnd(session.Root(), position.Offset))
                    return null;

                TimedPosition next;

                if (skipEnabled && previousTime.HasValue)
                {
                    // Jumps to the next fragment without reading when this one is within
                    // minIntervalMs of the previous chunk; such jumps do not count as errors.
                    if (Math.Abs(previousTime.Value.Subtract(position.Time).TotalMilliseconds) <
                        minIntervalMs)
                    {
                        if (!TryGetNextPosition(position.Offset, isForward, session,
                                out next))
                        {
                            return null;
                        }

                        position = next;

                        continue;
                    }
                }

                try
                {
                    var card =
                        fileReader(position.Offset);

                    // In skip mode a header with entries is not returned, and the loop moves to
                    // the next fragment.
                    if (!skipEnabled || card.GetEntryCount() == 0) {
                        return card;
                    }
                }
                catch (Exception error)
                {
                    ArchiveLogs.ErrorLog.Error(error,
                        "Could not read the data header.");

                    errors++;
                }

                // Reached after a failed read or a rejected header; no further fragment in the
                // direction ends the search with null.
                if (!TryGetNextPosition(position.Offset, isForward, session,
                        out next))
                {
                    return null;
                }

                position = next;
            }

            return null;
            #endregion
        }

        /// <summary>
        /// Reads at an exact offset: a -1 base and zero interval turn skipping off, so fragments
        /// are only used to recover from a failed read.
        /// </summary>
        private static ArchiveHeader ReadHeaderAt(long offset, bool isForward,
                ChunkSearcher.ChunkHeaderReader fileReader,
                ref int retries, IArchiveSession session)
        {
            var header =
                ReadHeader(-1, offset, isForward, 0,
                    fileReader, session, null, ref retries);

            return header;
        }

        /// <summary>
        /// Forward returns the first Names entry, in enumeration order, with an offset above the
        /// given one; backward scans in reverse and returns the first below it. It returns false
        /// when none exists.
        /// </summary>
        private static bool TryGetNextPosition(long offset, bool isForward, IArchiveSession session,
                out TimedPosition time)
        {
            time = default(TimedPosition);

            IEnumerable<TimedPosition> fragments;

            if (!isForward)
                fragments = session.Handle().Names.Reverse();
            else
                fragments = session.Handle().Names;

            foreach (var frg in fragments)
            {
                if (isForward && frg.Offset > offset ||
                    !isForward && frg.Offset < offset)
                {
                    time = frg;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rejects times outside the file in the walk direction. Forward rejects times after
        /// Category's time unless no-limit, and backward rejects times before Name's time likewise.
        /// For Forward or Backward, a time equal to that bound is also rejected.
        /// </summary>
        private static bool IsInRange(ArchivePointer pointer, DateTime time, SearchTypes type)
        {
            var isForward = type == SearchTypes.Forward || type == SearchTypes.NearestKeyForward ||
                            SearchRangeHelper.IsNoLimit(type);

            var fileInfo = EntryRecord.Read(pointer.Address).FileHeader;

            if (time > fileInfo.Category.Time && isForward &&
                !SearchRangeHelper.IsNoLimit(type)) {
                return false;
            }

            if (time == fileInfo.Category.Time && isForward)
                if (type == SearchTypes.Forward || type == SearchTypes.Backward)
                    return false;

            if (time < fileInfo.Name.Time
                && !isForward && !SearchRangeHelper.IsNoLimit(type)) {
                return false;
            }

            if (time == fileInfo.Name.Time && !isForward)
                if (type == SearchTypes.Forward || type == SearchTypes.Backward)
                    return false;

            return true;
        }

        private static bool IsPastEnd(ArchivePointer pointer, long offset)
        {
            var header =
                EntryRecord.Read(pointer.Address).FileHeader;

            // -1 is the end marker returned by header navigation; offsets beyond Category's offset
            // lie outside this file.
            return offset == -1 || offset > header.Category.Offset;
        }

    }
}
