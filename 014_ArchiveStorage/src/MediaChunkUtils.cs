/*
 * Helpers for turning read chunk groups into chunks with dependencies, filtering them against a
 * request, and moving between archive readers. AppendChunks converts a batch, keeps chunks that
 * pass IsAcceptable and writes them into a caller-sized array, tracking the last kept chunk across
 * calls so ordering and spacing checks span batches.
 */
namespace ArchiveStorage
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Gardalor.NewArchive;

	//////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////

	internal class MediaChunkUtils
	{
		public static bool NeedsDependencies(IFileReaderSession session)
		{
			return session.ReadingStatus == FileReadingStatuses.Success || 
			session.ReadingStatus == FileReadingStatuses.NeedDependens;
		}

		public static bool IsFinished(IFileReaderSession session)
		{
			return session.ReadingStatus ==
			FileReadingStatuses.ReachEndOfFile ||
			session.ReadingStatus ==
			FileReadingStatuses.ReadErrorOccured;
		}

		public static void AppendChunks(ref MediaChunkWithDependencies lastChunk,
			MediaChunkWithDependencies[] mediaChunkWithDependencies,
			ChunkGroup[] frames, ArchiveCommon.ChunkRequest request,
			ref int count)
		{
			foreach (var frame in ToChunks(frames))
			{
				if (IsAcceptable(lastChunk, frame, request))
				{
					// The caller's array must have room for every accepted chunk; count is the
					// next free slot.
					mediaChunkWithDependencies[count++] = frame;

					lastChunk = frame;
				}
			}
		}

		private static bool IsAcceptable(MediaChunkWithDependencies previous, MediaChunkWithDependencies current, ArchiveCommon.ChunkRequest request)
		{
			if (current == null)
				return false;

			// A frame index above zero marks a non-key frame, rejected when only key frames are
			// wanted.
			if (current.Chunk.Data.Info.FrameIndex > 0 && 
			request.KeyFramesOnly)
			{
				return false;
			}

			if (previous == null)
				return true;

			// Non-key frames must follow the previous kept frame by exactly one index, so a gap
			// drops the rest of that sequence until the next key frame.
			if (current.Chunk.Data.Info.FrameIndex > 0 &&
				current.Chunk.Data.Info.FrameIndex !=
				previous.Chunk.Data.Info.FrameIndex + 1)
			{
				return false;
			}

			// Kept chunks must be at least MinIntervalMs apart, whichever direction time runs.
			return (Math.Abs(previous.Chunk.Data.Info.Timestamp.Subtract(
							current.Chunk.Data.Info.Timestamp).
						TotalSeconds) * 1000) >= request.MinIntervalMs;
		}

		private static IEnumerable<MediaChunkWithDependencies> ToChunks(ChunkGroup[] frames)
		{
			MediaChunkWithDependencies[] mediaChunkWithDependencies = new MediaChunkWithDependencies[frames.Length];

			for (int i = 0; i < frames.Length; i++)
			{
				// Null groups, such as unfilled batch slots, stay null here.
				if (frames[i] != null)
					mediaChunkWithDependencies[i] =
						new MediaChunkWithDependencies
						{
							Chunk = ItemSnapshot.ToSnapshot(frames[i].Head),
							Dependencies = ItemSnapshot.ToSnapshots(frames[i].items)
						};
			}

			return mediaChunkWithDependencies;
		}

		public static ChunkReadResult ToStreamData(ChunkGroup[] frames)
		{
			var result = new ChunkReadResult()
			{
				Status = MediaStreamStatuses.Normal,
				Chunks = new MediaChunkWithDependencies[frames.Length]
			};

			for (int i = 0; i < frames.Length; i++)
			{
				if (frames[i] != null)
					result.Chunks[i] =
						new MediaChunkWithDependencies
						{
							Chunk = ItemSnapshot.ToSnapshot(frames[i].Head),
							Dependencies = ItemSnapshot.ToSnapshots(frames[i].items)
						};
			}

			return result;
		}

		public static IFileReaderSession OpenAt(ArchiveCommon.ChunkRequest mediaParams, IArchiveSession reader)
		{
			// Opens at the file's Name time when reading forward, or its Category time when
			// reading backward, with a Nearest search.
			return reader.OpenSession(mediaParams.IsForward ? reader.Root().Container.FileHeader.Name.Time: reader.Root().Container.FileHeader.Category.Time, SearchTypes.Nearest, false);
		}

		public static IArchiveSession ReplaceReader(bool cache, IArchiveSession tempFileReader,
			IFrameSearcher searcher)
		{
			var old = tempFileReader;

			// The neighbour is found from the old reader's root before the old reader is disposed.
			tempFileReader = cache ? searcher.FindNext(tempFileReader.Root()) : searcher.FindPrevious(tempFileReader.Root());

			using (old) { }

			return tempFileReader;
		}

		public static MediaChunkWithDependencies[] WithoutNulls(MediaChunkWithDependencies[] mediaChunkWithDependencies)
		{
			return mediaChunkWithDependencies
				.Where(item => item != null).ToArray();
		}
	}
}
