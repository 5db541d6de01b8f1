/*
 * Walks a chain of chunk headers backwards from a starting header, turning each header into an
 * item snapshot through the caller-supplied reader delegates, and collects them into a single
 * ChunkGroup inside a ReadOutcome. ReadChunkSequence fills the head and the group's item slots.
 * When the head's chunk still reports a dependency and the group holds fewer than four present
 * items, DependsOnCreate and ReadItems follow the chain further and add what they find. A data
 * offset of -1 ends a chain early and sets the status to NeedDependens. FillDependencySlots
 * separately pads an unresolved group with copies of its head.
 */
using Gardalor.NewArchive;
using System.Linq;

namespace ArchiveStorage
{
    internal class ChunkDependencyLoader
    {
        /// <summary>
        /// Without pastDependency only the start header is read, as Head with no items. Otherwise
        /// the first loop pass makes Head, and each later pass follows the previous header's data
        /// offset and fills items from the highest index down. With an entry count of 3, Head is
        /// start, items[2] is the next header, items[1] the one after and items[0] the last.
        /// </summary>
        public static ReadOutcome ReadChunkSequence(ArchiveHeader start, ChunkSearcher.ChunkHeaderReader next, ChunkSearcher.ChunkReader create, bool pastDependency)
        {
            var length = start.GetEntryCount();
            var result = new ReadOutcome { Status = FileReadingStatuses.Success, Chunks = new ChunkGroup[1] };
            if (!pastDependency)
            {
                result.Chunks[0] = new ChunkGroup { items = new ItemSnapshot[0], Head = create(start.Self) };
                return result;
            }

            result.Chunks[0] = new ChunkGroup { items = new ItemSnapshot[length] };

            bool first = true;
            for (int i = length; i >= 0; i--)
            {
                if (!first)
                {
                    if (start.GetDataOffset() == -1)
                    {
                        result.Status = FileReadingStatuses.NeedDependens;
                        break;
                    }
                    start = next(start.GetDataOffset());
                }
                var position = start.Self;
                var processItem = result.Chunks[0];
                if (first)
                    processItem.Head = create(position);
                else processItem.items[i] = create(position);

                if (first) first = false;
            }

            if (result.Status == FileReadingStatuses.NeedDependens)
                return result;

            // A head without a dependency, or a group already holding four present items, needs no
            // further reading.
            if (!IsUnresolved(result.Chunks[0]))
                return result;

            if (DependencyReadWholeFormLastToStart(result.Chunks[0]))
                return result;

            return DependsOnCreate(next, create, result);
        }

        public static bool IsUnresolved(ChunkGroup source)
        {
            return source.Head.Chunk.Reader.Info.HasDependency();
        }

        public static void FillDependencySlots(ref ChunkGroup source)
        {
            if (!IsUnresolved(source)) return;
            if (DependencyReadWholeFormLastToStart(source)) return;
            // Four slots all point at the same head snapshot; ReadItems also falls back to four
            // slots when a header reports no entries.
            source.items = new ItemSnapshot[4];
            for (int i = 0; i < source.items.Length; i++)
            {
                source.items[i] = source.Head;
            }
        }

        private static bool DependencyReadWholeFormLastToStart(ChunkGroup chunk)
        {
            return chunk.PresentCount >= 4;
        }

        private static ReadOutcome DependsOnCreate(ChunkSearcher.ChunkHeaderReader next, ChunkSearcher.ChunkReader create, ReadOutcome record)
        {
            var item = record.Chunks[0];
            // Zero entries in the head's header means the dependency chain continues from the head
            // itself. Otherwise it continues from items[0], the last header read so far, and the
            // new items are placed in front of the existing ones.
            var dependencyCreated = item.Head.Header.GetEntryCount() == 0;

            var link = dependencyCreated ? item.Head : item.items[0];

            FileReadingStatuses status = record.Status;
            ItemSnapshot[] dependencies;
            ReadItems(link, next, create, ref status, out dependencies);
            if (!dependencyCreated)
            {
                var records = dependencies.ToList();
                records.AddRange(item.items);
                dependencies = records.ToArray();
            }

            record.Chunks[0].items = dependencies;

            record.Status = status;
            return record;
        }

        private static void ReadItems(ItemSnapshot link, ChunkSearcher.ChunkHeaderReader next, ChunkSearcher.ChunkReader create, ref FileReadingStatuses status, out ItemSnapshot[] dependencies)
        {
            var position = link.Header.GetDataOffset();

            if (position == -1)
            {

                // Even with no offset to follow, the caller gets four empty slots, which
                // DependsOnCreate stores as, or in front of, the group's items.
                dependencies = new ItemSnapshot[4];
                status = FileReadingStatuses.NeedDependens;
                return;
            }

            var dependency = next(position);
            // A header reporting zero entries is read as four. The array has one slot more than
            // the count because the loop fills indexes from length down to 0; a count of 2 gives
            // slots 2, 1 and 0.
            var length = dependency.GetEntryCount() == 0 ? 4 : dependency.GetEntryCount();
            dependencies = new ItemSnapshot[length + 1];

            bool first = true;

            for (int i = length; i >= 0; i--)
            {
                if (!first)
                {
                    if (dependency.GetDataOffset() == -1)
                    {
                        // Returning here leaves the lower slots null, and that partly filled array
                        // still reaches the caller.
                        status = FileReadingStatuses.NeedDependens;
                        return;
                    }

                    dependency = next(dependency.GetDataOffset());
                }

                var dep = create(dependency.Self);
                dependencies[i] = dep;
                if (first)
                    first = false;
            }
        }
    }

    internal class ChunkReadResult
    {
        public MediaChunkWithDependencies[] Chunks;

        public MediaStreamStatuses Status;
    }
}
