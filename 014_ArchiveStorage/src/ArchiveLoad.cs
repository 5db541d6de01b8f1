/*
 * Tracks how many chunks and bytes are queued on a cursor. Chunks adding and removing update the
 * totals atomically, so two cursors can be compared by load.
 */
using System;
using System.Threading;

namespace ArchiveStorage
{
	class ArchiveLoad : ArchiveCommon.ArchiveCursor
	{
		Int32 _queuedCount;
		Int64 _queuedBytes;

		public Int32 GetQueuedCount()
		{
			return _queuedCount;
		}

		public Int32 GetQueuedMegabytes()
		{
			// Truncates toward zero: 1,572,864 bytes is 1.5 MB and reports 1.
			return (Int32)(_queuedBytes / 1024d / 1024);
		}

		public Boolean IsMoreLoadedThan(ArchiveCommon.ArchiveCursor other)
		{
			return GetQueuedCount() > other.GetQueuedCount() || GetQueuedMegabytes() > other.GetQueuedMegabytes();
		}

		public void AddChunk(ArchiveCommon.ChunkReader chunk)
		{
			Interlocked.Increment(ref _queuedCount);
			Interlocked.Add(ref _queuedBytes, chunk.GetSize());
		}

		public void RemoveChunk(ArchiveCommon.ChunkReader chunk)
		{
			Interlocked.Decrement(ref _queuedCount);
			Interlocked.Add(ref _queuedBytes, -chunk.GetSize());
		}
	}
}
