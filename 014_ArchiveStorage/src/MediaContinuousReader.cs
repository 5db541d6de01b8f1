/*
 * Streams media chunks from archive files, starting at a searched time and crossing file
 * boundaries as reading goes on. The constructor opens a session and file reader through the frame
 * searcher and preloads the first chunks. The public ReadChunks then serves those chunks and pulls
 * more through the private overload. Missing dependency frames are filled from earlier files when
 * the reader reports them. All public entry points lock the same sync object and share the
 * session, reader, chunks and status fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.NewArchive;
using ArchiveCommon;
using ArchiveKeys;

namespace ArchiveStorage
{
	internal class MediaContinuousReader : ArchiveStream, IChunkReader<MediaChunkWithDependencies>, IDisposable
	{
		public event Action<ArchiveStream> Disposing;
		
		/// <summary>
		/// Current archive session; it is replaced whenever reading moves to another file, and
		/// disposed before being replaced.
		/// </summary>
		private IArchiveSession session;
		private IFileReaderSession reader;

		private readonly IFrameSearcher searcher;
		private readonly IItemTransform transform;


		private readonly ActivityLogger logger = LogManager.GetLogger("ArchiveServerSelects");

		/// <summary>
		/// Status of the last open or read; anything other than Normal makes the public ReadChunks
		/// return without reading.
		/// </summary>
		private MediaStreamStatuses streamStatus;
		
		private MediaChunkWithDependencies[] chunks = new MediaChunkWithDependencies[0];

		private readonly object sync = new object();

		

		public MediaContinuousReader(DateTime time, SearchTypes searchType, IFrameSearcher frameSearcher, IItemTransform itemTransform)
		{
			lock (sync)
			{
				searcher = frameSearcher;
				transform = itemTransform;

				Open(time, searchType);
			}
		}
		public void Dispose()
		{
			lock (sync)
			{
				if (isDisposed)
					return;

				// Subscribers are notified before the session and reader are released. Each empty
				// using block only disposes its object, and a null value is skipped.
				RaiseDisposing();

				using (session)
				{

				}

				using (reader)
				{

				}

				chunks = null;
				
				isDisposed = true;
			}
			
		}
		
		public MediaChunkWithDependencies[] ReadChunks(ChunkRequest readParams, out MediaStreamStatuses status)
		{
			lock (sync)
			{
				if (isDisposed)
					throw new ObjectDisposedException("MediaContiniusReader");

				if (readParams.Count < 0)
					throw new ArgumentOutOfRangeException(nameof(readParams));

				var result = new MediaChunkWithDependencies[readParams.Count];

				int index = 0;

				var request = new ChunkRequest
				{
					OnlyKeyFrames = readParams.OnlyKeyFrames,
					Count = readParams.Count,
					Forward = readParams.Forward,
					SkipMilliseconds = readParams.SkipMilliseconds
				};

				// The first read returns the chunk preloaded by Open before reading on, so the
				// frame found at the requested time is not lost.
				if (isFirstRead && streamStatus == MediaStreamStatuses.Normal)
				{
					MediaChunkWithDependencies ch;

					if (readParams.OnlyKeyFrames)
					{
						// A frame index of 0 means the preloaded chunk is itself a key frame.
						// Otherwise its first dependency is returned as the key frame.
						if (chunks[0].Chunk.Reader.Info.FrameIndex == 0)
						{
							ch = chunks[0];
						}
						else
						{
							ch = new MediaChunkWithDependencies
							{
								Chunk = chunks[0].Dependencies[0],
								Dependencies = new ArchiveItemRecord[0]
							};

							// Steps the reader back by one key frame; the chunks this fills are
							// replaced by the read further down.
							ReadChunks(new ChunkRequest
							{
								OnlyKeyFrames = true,
								Count = 1,
								Forward = false,
								SkipMilliseconds = 0
							});
						}
					}
					else
					{
						ch = chunks[0];
					}

					lastChunk = ch;

					result[index++] = ch;

					// The preloaded chunk takes one result slot, so the read below fetches one
					// fewer: a Count of 5 places one chunk here and reads 4.
					request.Count--;
				}

				if (streamStatus != MediaStreamStatuses.Normal)
				{
					status = streamStatus;

					// Slots left unfilled stay null and are dropped here.
					return MediaChunkUtils.WithoutNulls(result);
				}

				

				isFirstRead = false;

				ReadChunks(request);

				// If the read stopped early with Nothing, the unfilled entries of chunks are null
				// and are removed by WithoutNulls.
				for (int position = 0; position < request.Count; position++)
				{
					result[index++] = chunks[position];
				}

				status = streamStatus;

				return MediaChunkUtils.WithoutNulls(result);
			}
		}



		private void RaiseDisposing()
		{
			var handler = Disposing;

			handler?.Invoke(this);
		}
		/// <summary>
		/// Searches for the frame and opens a reader on it, or sets the status to Nothing. With no
		/// search limit it first tries forward from the found file. If that fails, it searches
		/// again, steps to the preceding file, and tries backward. Other search types go forward
		/// only for MomentWithForwardOnly and Position.
		/// </summary>
		private void Open(DateTime time, SearchTypes searchType)
		{
			session = null;
			reader = null;
			
			var found = searcher.FindFrame(time, searchType);

			if (found == null)
			{
				SetNothing();

				return;
			}

			if (SearchRangeHelper.IsNoLimit(searchType))
			{
				if (TryOpen(time, searchType, found, true))
					return;

				var retry = searcher.FindFrame(time, searchType);

				if (retry == null)
				{
					SetNothing();

					return;
				}

				retry = MediaChunkUtils.ReplaceReader(false, retry, searcher);

				if (retry == null)
				{
					SetNothing();

					return;
				}

				if (TryOpen(time, searchType, retry, false))
					return;

				SetNothing();

				return;
			}

			if (TryOpen(time, searchType, found, searchType == SearchTypes.MomentWithForwardOnly || searchType == SearchTypes.Position))
				return;

			SetNothing();
		}
		/// <summary>
		/// Tries candidate files one after another, moving in the searchForward direction through
		/// ReplaceReader, until a reader opens with status 0 or no candidate is left. When
		/// dependencies are missing, it first fills them from earlier files. Failing that, it
		/// reopens with Exact and fills the dependency slots locally.
		/// </summary>
		private bool TryOpen(DateTime time, SearchTypes searchType, IArchiveSession candidate, bool searchForward)
		{
			do
			{
				CloseReaders();

				session = candidate;


				reader = session.OpenSession(time, searchType, true);

				if (reader.ReadingStatus == 0)
				{
					UpdateChunks();

					return true;
				}

				if (reader.ReadingStatus == FileReadingStatuses.NeedDependens)
				{
					if (TryLoadDependencies())
					{
						UpdateChunks();

						return true;
					}

					reader?.Dispose();

					reader = session.OpenSession(time, SearchTypes.Exact, false);

					if (reader.ReadingStatus == 0)
					{
						ChunkDependencyLoader.FillDependencySlots(ref reader.Segments[0]);

						UpdateChunks();

						return true;
					}
				}

				candidate = MediaChunkUtils.ReplaceReader(searchForward, session, searcher);
			} 
			while (candidate != null);

			return false;
		}
		/// <summary>
		/// Fills the empty slots of the first segment from the back, walking earlier files in
		/// reverse. Each step puts the previous file's head at the last free slot and copies that
		/// file's present items before it. For example, 3 present items out of 5 put the head there
		/// and copy items 4 and 3. Returns true once no free slot is left. Returns false when the
		/// chain ends or when checksums or slot counts do not line up.
		/// </summary>
		private bool TryLoadDependencies()
		{
			var first = reader.Segments[0];

			int free = first.TotalCount - first.PresentCount;

			var previous = searcher.FindPrevious(session.Root());

			IFileReaderSession previousReader;

			while (true)
			{
				if (free == 0)
				{
					previous?.Dispose();

					return true;
				}

				if (previous == null)
					return false;

				var current = previous;
				var end = previous.Root().Container.FileHeader.Category;

				previousReader = current.OpenSession(end.Time, SearchTypes.Moment, true);

				try
				{
					var last = previousReader.Segments[0];

					// Differing heads are accepted only if the first segment is unresolved and
					// already holds a chunk with the previous head's checksum.
					if (last.Head.Header.GetChecksum != first.Head.Header.GetChecksum)
					{
						if (!ChunkDependencyLoader.IsUnresolved(first))
							return false;

						if (!first.items.Any(chunk => chunk != null && chunk.Header.GetChecksum == last.Head.Header.GetChecksum))
							return false;
					}

					if (free < last.TotalCount)
					{
						if (!ChunkDependencyLoader.IsUnresolved(first))
							return false;

						int missing = first.items.Count(chunk => chunk == null);

						if (missing != 4)
							return false;

						var present = first.items.Where(chunk => chunk != null).ToList();

						// Grows the item array by prepending last.TotalCount empty slots ahead of
						// the present items, so the previous file's items fit.
						if (first.Head.Header.GetEntryCount() == 0 && first.items.Length == missing ||
							first.items.Any(ch => ch != null && ch.Header.GetEntryCount() == 0))
						{
							var list = new ItemSnapshot[last.TotalCount].ToList();
							
							list.AddRange(present);

							first.items = list.ToArray();

							free = first.TotalCount - first.PresentCount;
						}

						if (free < last.TotalCount)
							return false;
					}

					
					first.items[--free] = last.Head;

					int source = last.ItemCount - 1;

					for (int k = last.PresentCount - 1; k > 0; k--)
					{
						first.items[--free] = last.items[source--];
					}

					previous = MediaChunkUtils.ReplaceReader(false, current, searcher);
				}
				finally
				{
					// The reader and file opened for this step are always released; the loop goes
					// on with the next earlier file in previous.
					previousReader?.Dispose();

					current.Dispose();
				}
			}
		}
		private void UpdateChunks()
		{
			var result = MediaChunkUtils.ToStreamData(reader.Segments);

			streamStatus = result.Status;
			chunks = result.Chunks;
		}
		private void SetNothing()
		{
			streamStatus = MediaStreamStatuses.Nothing;
		}
		/// <summary>
		/// Reallocates chunks to request.Count and fills it across file boundaries. When the reader
		/// is finished, it opens the next file chosen by FindNextPointer. Otherwise it asks the
		/// reader for the remaining count. It sets Nothing and returns early when no further file
		/// exists.
		/// </summary>
		private void ReadChunks(ChunkRequest request)
		{
			var startTicks = Environment.TickCount;

			chunks = new MediaChunkWithDependencies[request.Count];

			streamStatus = MediaStreamStatuses.Normal;

			int readCount = 0;

			while (readCount < request.Count)
			{
				if (MediaChunkUtils.IsFinished(reader))
				{
					var next = FindNextPointer(session.Root(), request, chunks, readCount);

					session.Dispose();

					if (next == null)
					{
						streamStatus = MediaStreamStatuses.Nothing;

						return;
					}

					session = searcher.FindFrame(next);

					if (session == null)
					{
						streamStatus = MediaStreamStatuses.Nothing;

						return;
					}

					reader.Dispose();

					reader = MediaChunkUtils.OpenAt(request, session);

					if (MediaChunkUtils.NeedsDependencies(reader))
					{
						MediaChunkUtils.AppendChunks(ref lastChunk, chunks, reader.Segments, request, ref readCount);
					}
				}
				else
				{
					int remaining = request.Count - readCount;

					var remainingRequest = new ChunkRequest
					{
						OnlyKeyFrames = request.OnlyKeyFrames,
						Count = remaining,
						Forward = request.Forward,
						SkipMilliseconds = request.SkipMilliseconds
					};

					reader.ApplyOptions(remainingRequest);

					MediaChunkUtils.AppendChunks(ref lastChunk, chunks, reader.Segments, request, ref readCount);
				}
			}

			// TickCount is in milliseconds, so this is seconds. Slow reads of 0.3 s or more are
			// logged, and so is every 1000th call, starting with the first.
			var elapsed = (Environment.TickCount - startTicks) / 1000.0;

			if (elapsed >= 0.3 || readCounter++ % 1000 == 0)
			{
				string str = $"Readed {request.Count} frames by {elapsed:0.000} seconds.\n" +
				             $"Params: Only I-frames = {request.OnlyKeyFrames}, read forward = {request.Forward}, " +
				             $"skip time between independent = {request.SkipMilliseconds} milliseconds";

				logger.Info(str);
			}
		}

		/// <summary>
		/// Picks the next file forward with Resolve or backward with Normalize. It skips files
		/// whose start and end both lie within SkipMilliseconds of the last chunk read. For
		/// example, with a 5000 ms skip, a last time of 10:00:00 and a file spanning
		/// 10:00:01–10:00:03, the larger distance is 3000 ms, so the file is skipped. With nothing
		/// read yet, the first file is returned.
		/// </summary>
		private ArchivePointer FindNextPointer(
			ArchivePointer current, ChunkRequest request, MediaChunkWithDependencies[] readChunks, int readCount)
		{
			var pointer = current;

			while (true)
			{
				var next = request.Forward
					? transform.Resolve(pointer)
					: transform.Normalize(pointer);
				if (next == null) return null;

				bool isFarEnough = true;

				if (readCount > 0)
				{
					var lastTime = readChunks[readCount - 1].Chunk.Reader.Info.Time;

					var toStart =
						Math.Abs(lastTime.Subtract(next.Container.FileHeader.Name.Time)
							.TotalMilliseconds);
					var toEnd =
						Math.Abs(lastTime.Subtract(next.Container.FileHeader.Category.Time)
							.TotalMilliseconds);
					if (Math.Max(toStart, toEnd) < request.SkipMilliseconds)
					{
						isFarEnough = false;
					}
				}

				if (isFarEnough)
				{
					return next;
				}

				pointer = next;
			}
		}
		private void CloseReaders()
		{
			if (reader != null)
			{
				reader.Dispose();

				reader = null;
			}

			if (session != null)
			{
				session.Dispose();

				session = null;
			}
		}
		
		private bool isFirstRead = true;
		private bool isDisposed;
		
		/// <summary>
		/// Last chunk handed out, passed by ref to AppendChunks so appended chunks can relate to
		/// it.
		/// </summary>
		private MediaChunkWithDependencies lastChunk;
		
		private int readCounter;
	}
}
