/*
 * Keeps a lock-guarded list of indexes that are not yet full and builds merge batches from them;
 * subclasses decide what counts as full. TryTakeNext does not remove the indexes it returns as
 * sources. The caller must call Remove for each one, or they will be offered again.
 */
using Gardalor.NewArchive;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    internal abstract class IndexCollection : IPendingQueue
    {
        private readonly List<ArchiveIndex> indexes = new List<ArchiveIndex>();
        private readonly object syncRoot = new Object();

        protected abstract bool IsGroupFull(IEnumerable<IntPtr> filePointers);

        public void Register(ArchiveIndex index)
        {
            lock (syncRoot)
            {
                // Contains compares references, since ArchiveIndex does not override Equals. An
                // index that is already full is never queued.
                if (indexes.Contains(index))
                {
                    return;
                }

                if (IsGroupFull(index.GetFilePointers()))
                {
                    return;
                }

                indexes.Add(index);
            }
        }

        public Boolean TryTakeNext(out ArchiveIndex mergedIndex, out List<ArchiveIndex> sourceIndexes)
        {
            lock (syncRoot)
            {
                mergedIndex = null;
                sourceIndexes = new List<ArchiveIndex>();
                List<IntPtr> filePointers = new List<IntPtr>();
                List<ArchiveIndex> candidates = indexes.Where(archiveIndex => archiveIndex.GetFilePointers().Length > 0).ToList();
                if (candidates.Count <= 1)
                {
                    //Если индекс всего один, то объединять нечего.
                    return false;
                }

                // Sorts oldest first: each index is ranked by the earliest name time among its
                // records.
                candidates.Sort((first, second) =>
                {
                    DateTime firstDate = first.GetFilePointers().Min(filePtr => EntryRecord.Read(filePtr).FileHeader.Name.Time);
                    DateTime secondDate = second.GetFilePointers().Min(filePtr => EntryRecord.Read(filePtr).FileHeader.Name.Time);

                    return firstDate.CompareTo(secondDate);
                });

                // Example with the 1000 limit: sorted sizes 400, 300 and 500 give running totals
                // 400, 700 and 1200. All three are taken and true is returned, so a batch can
                // exceed the limit.
                foreach (ArchiveIndex index in candidates)
                {
                    filePointers.AddRange(index.GetFilePointers());
                    sourceIndexes.Add(index);

                    if (IsGroupFull(filePointers))
                    {
                        break;
                    }
                }

                // The merged index is built even when the batch falls short of full, so the out
                // values are set whenever at least two non-empty indexes exist.
                mergedIndex = new ArchiveIndex(new IndexKey(Guid.NewGuid(), Guid.Empty), filePointers.ToArray());

                // Если файлов достаточно, то все в порядке.
                return IsGroupFull(filePointers);
            }
        }

        public void Remove(ArchiveIndex index)
        {
            lock (syncRoot)
            {
                if (indexes.Contains(index))
                {
                    indexes.Remove(index);
                }
            }
        }
    }
}
