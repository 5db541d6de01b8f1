/*
 * Helpers for the chunk writer: picking which per-media queue to drain next by comparing the
 * timestamps of the queues' head chunks, building the list of thinning layers a chunk must be
 * written to, and packing a write result's header into a queue entry so the same chunk can be
 * written to further layers. Queue selection is meant to be folded over all queues, with the
 * previous winner passed as the first argument. Layer lists come from the record index, are
 * filtered by the thinning decider and are returned highest layer first.
 */
using System;
using System.Collections.Generic;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    internal static class ChunkQueues
    {
        /// <summary>
        ///     Выбрать очередь, первый кадр которой раньше.
        /// </summary>
        public static KeyedQueue SelectEarlierQueue(KeyedQueue first, KeyedQueue second)
        {
            // Heads are only peeked, never removed. A null or empty queue leaves its head null and
            // cannot be chosen, and null is returned when neither queue has a head.
            ArchiveCommon.ChunkReader data1 = null;
            ArchiveCommon.ChunkReader data2 = null;

            if (first != null)
            {
                first.queue.TryPeek(out data1);
            }

            if (second != null)
            {
                second.queue.TryPeek(out data2);
            }

            if (first == null)
            {
                if (second != null && data2 != null)
                {
                    return second;
                }

                return null;
            }

            if (second == null)
            {
                if (data1 != null)
                {
                    return first;
                }

                return null;
            }

            // Если обе очереди пустые.
            if (data2 == null && data1 == null)
            {
                return null;
            }

            // Если вторая очередь пустая.
            if (data2 == null)
            {
                return first;
            }

            // Если первая очередь пустая.
            if (data1 == null)
            {
                return second;
            }

            // Если первые кадры очереди прислали из будущего.
            if (IsStaleTimestamp(data1.Info.Time))
            {
                return first;
            }

            // Если первые кадры очереди прислали из будущего.
            if (IsStaleTimestamp(data2.Info.Time))
            {
                return second;
            }

            // Ordinary case: the earlier head wins, so heads at 10:00:01 and 10:00:03 pick first,
            // and equal times fall through to second. A head more than five minutes in the future
            // wins before this comparison, with the first queue checked before the second.
            if (data1.Info.Time < data2.Info.Time)
            {
                return first;
            }

            return second;
        }

        public static ArchiveCommon.ChunkReader CreateQueueEntry(WriteResult writeResult, ArchiveCommon.ChunkReader chunk)
        {
            // The new entry keeps the chunk's key and info but passes null for the data, so later
            // layers carry only the header of the write that already happened.
            var currentMetaData = ArchiveCommon.ArchiveKeyFactory.FromBytes(SerializeHeader(writeResult));

            return ArchiveCommon.ChunkReader.Create(
                chunk.Key,
                chunk.Info,
                null,
                currentMetaData);
        }

        public static byte[] SerializeHeader(WriteResult writeResult)
        {
            var metaData = writeResult.Info;

            var result = new byte[BlockInfo.HeaderSize()];

            BinarySerializer.WriteShortcutLink(metaData, result, 0);

            return result;
        }

        public static bool IsStaleTimestamp(DateTime time)
        {
            // True when the time is more than five minutes ahead of the current UTC clock. With
            // the clock at 12:00, 12:05 is false and 12:06 is true.
            return time > DateTime.UtcNow.AddMinutes(5);
        }

        /// <summary>
        ///     Нужно ли создать новый файл после неудачной записи.
        /// </summary>
        public static bool IsFailure(WriteResult result)
        {
            // Only these two statuses make GetLastFile create a new file and retry once; LostChunk
            // and every other status is passed on unchanged.
            return result.Status == WriteStatus.WriteUnknownException || result.Status == WriteStatus.NoChunkNumber;
        }

        /// <summary>
        ///     Получить все возможные метаданные.
        /// </summary>
        public static List<ThinningRule> GetFramesForDrive(ThinningDecider decider,
            ArchiveCommon.ChunkReader chunk, IRecordIndex index)
        {
            // Every rule stored for the chunk's key is tested against the decider, and the
            // survivors come back in a new list with the highest layer first.
            var listOfMetaData = index.ListItems(chunk.Key);

            var fileNodes = FilterFrames(decider, listOfMetaData, chunk);

            return SortFileNodes(fileNodes);
        }

        private static List<ThinningRule> SortFileNodes(List<ThinningRule> currentList)
        {
            // Сортировать файлы по убыванию слоя.
            var result = new List<ThinningRule>();
            result.AddRange(currentList);
            result.Sort(CompareFramesDescending);

            return result;
        }

        private static List<ThinningRule> FilterFrames(ThinningDecider decider,
            List<ThinningRule> rules, ArchiveCommon.ChunkReader chunk)
        {
            var result = new List<ThinningRule>();
            foreach (var rule in rules)
            {
                // Each rule is tested as its own request, built from the chunk key plus the rule's
                // layer, a flag set when the chunk holds zero bytes of data, and the chunk's time.
                var request = new ThinningRequest(
                    new ArchiveKey(chunk.Key, rule.Layer),
                    chunk.GetDataSize() == 0,
                    chunk.Info.Time);
                if (decider.ShouldProcess(request))
                {
                    result.Add(rule);
                }
            }

            return result;
        }

        public static int CompareFramesDescending(ThinningRule a, ThinningRule b)
        {
            // Negating the comparison reverses ascending order, so layers 1, 3, 2 sort as 3, 2, 1.
            return -a.Layer.CompareTo(b.Layer);
        }
    }
}
