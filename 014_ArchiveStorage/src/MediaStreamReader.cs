/*
 * Reads a media archive split into layers, one ArchiveKey per layer derived from a root key.
 * LayeredFragmentReader answers fragment and interval queries by opening one ProviderMediaReader
 * per layer and merging their results, and it hands out MediaStreamReader instances for sequential
 * reading. MediaStreamReader pairs each layer key with its repository last-modified time and opens
 * the layer chosen for the requested time. On any ReadChunks call it may dispose its current
 * reader, move to another layer and top up the request with recursive reads. Its _currentTime
 * follows the newest packet returned, so a switch to a higher layer resumes near it.
 */
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.NewArchive;
using System.Linq;
using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Архив видеопотока с возможностью чтения в равномерном интервале
    /// </summary>
    class LayeredFragmentReader : ArchiveCommon.ILayerSource<ArchiveCommon.ArchiveKey>, IDisposable
    {
        /// <summary>
        /// Root key; ArchiveKey.CreateKeys expands it into the per-layer keys used by every query
        /// in this class.
        /// </summary>
        private readonly ArchiveCommon.ArchiveKey _dsIndexReader;
        private readonly IArchiveContext _dsTimeReader;
        /// <summary>
        /// Passed unchanged to every ProviderMediaReader and MediaStreamReader created here.
        /// </summary>
        private readonly bool _pastDependency;

        /// <summary>
        /// Коструктор
        /// </summary>
        /// <param name="index">Индекс видеопотока</param>
        /// <param name="dsTimeReader">Время записи видеопотоков</param>
        public LayeredFragmentReader(ArchiveCommon.ArchiveKey index, IArchiveContext dsTimeReader, bool pastDependency = false)
        {
            _dsIndexReader = index;
            _dsTimeReader = dsTimeReader;
            _pastDependency = pastDependency;
        }

        public void Dispose()
        {
        }

        public ArchiveCommon.ArchiveKey GetSource()
        {
            return _dsIndexReader;
        }

        /// <summary>
        /// Перевод считываиня в заданную позицию
        /// </summary>
        /// <param name="time">Время в которую поместить считыватель</param>
        /// <param name="searchType">Тип периода времени в котором следует найти записи</param>
        /// <returns>Сечение считывание видеопотока</returns>
        public ArchiveCommon.ArchiveStream CreateReader(DateTime time, SearchTypes searchType)
        {
            // The MediaStreamReader constructor throws ArchiveInternalException when no layer has
            // a last-modified time; in that case the caller gets an EmptyChunkReader instead of
            // the exception.
            try
            {
                return new MediaStreamReader(_dsIndexReader, _dsTimeReader, time, searchType, _pastDependency);
            }
            catch (ArchiveInternalException)
            {
                return new EmptyChunkReader();
            }
        }
        /// <summary>
        /// Найти сегментов содержащих данные в интервале
        /// </summary>
        /// <param name="from">Начало интервала</param>
        /// <param name="to">Конец интервала</param>
        /// <returns>Сегменты записанные в интервале</returns>
        public List<RecordFragment> FindFragments(DateTime from, DateTime to)
        {
            var result = new List<RecordFragment>();
            foreach (var reader in Readers)
            {
                var frs = reader.FindFragments(from, to);
                // Each layer's fragments are merged using that layer's own step before being
                // added, so fragments from different layers are not merged with each other.
                var expend = GetStepExpend(reader.GetSource());
                var fragments = FragmentBuilder.MergeFragments(frs, expend);
                result.AddRange(fragments);
            }
            return result;
        }

        /// <summary>
        /// Найти сегменты записанные за день
        /// </summary>
        /// <param name="at">Day</param>
        /// <returns>Сегменты записанные в день</returns>
        public List<RecordFragment> FindFragmentsAt(DateTime at)
        {
            var result = new List<RecordFragment>();
            foreach (var reader in Readers)
            {
                var frs = reader.FindFragmentsAt(at);
                var expend = GetStepExpend(reader.GetSource());
                var fragments = FragmentBuilder.MergeFragments(frs, expend);
                result.AddRange(fragments);
            }
            return result;
        }

        /// <summary>
        /// Найти интревалы в которые есть записи в интервале
        /// </summary>
        /// <param name="from">Начало интервала</param>
        /// <param name="to">Конец</param>
        /// <returns>Интервалы в которых есть записи</returns>
        public List<ArchiveDateTimeInterval> GetDateTimeIntervals(DateTime from, DateTime to)
        {
            var result = new List<ArchiveDateTimeInterval>();
            foreach (var reader in Readers)
            {
                var frs = reader.GetDateTimeIntervals(from, to);
                result.AddRange(frs);
            }
            // Unlike the fragment queries, intervals from all layers are merged together in one
            // pass after collection.
            result = FragmentBuilder.MergeIntervals(result);
            return result;
        }

        #region Закрытые методы

        private IEnumerable<ArchiveCommon.ILayerSource<ArchiveKey>> Readers
        {
            get
            {
                foreach (var key in ArchiveKey.CreateKeys(_dsIndexReader))
                {
                    // Each reader is disposed when the consumer asks for the next one or stops
                    // enumerating, so a yielded reader must not be kept past its loop iteration.
                    using (ArchiveCommon.ILayerSource<ArchiveKey> reader = new ProviderMediaReader(key, _dsTimeReader, _pastDependency))
                    {
                        yield return reader;
                    }
                }

            }
        }

        /// <summary>
        /// Получить интервал объединения близких записей, которые считаются одной записью
        /// </summary>
        /// <param name="index">Индекс на поток видео данных</param>
        /// <returns>Интервал объединения записей</returns>
        static double GetStepExpend(ArchiveKey index)
        {
            // Layer index 0 uses a merge interval of 3.0 and every other layer 60.0; the value is
            // handed to FragmentBuilder.MergeFragments as is.
            return index.Index == 0 ? 3.0 : 60.0;
        }
        #endregion
    }

    class MediaStreamReader : ArchiveCommon.ArchiveStream, ArchiveCommon.IChunkReader<MediaChunkWithDependencies>, IDisposable
    {
        private readonly bool _pastDependency;
        private readonly ArchiveCommon.ArchiveKey _dsIndexReader;
        private readonly IArchiveContext _dsTimeReader;
        /// <summary>
        /// Time of the last packet handed out, starting at the constructor's time. A switch to a
        /// higher layer reopens the stream at this time.
        /// </summary>
        private DateTime _currentTime;
        /// <summary>
        /// _streamReader is the current layer's source and _sreamReader the stream it created. Only
        /// Move assigns them, and it always replaces both together after disposing the old pair.
        /// </summary>
        private ArchiveCommon.ILayerSource<ArchiveKey> _streamReader;
        private ArchiveCommon.ArchiveStream _sreamReader;

        public MediaStreamReader(ArchiveCommon.ArchiveKey index, IArchiveContext dsTimeReader, DateTime at, SearchTypes searchType, bool pastDependency = false)
        {
            _dsIndexReader = index;
            _dsTimeReader = dsTimeReader;
            _pastDependency = pastDependency;

            // Layers without a repository last-modified time are left out, so an empty list makes
            // FindDynamicStore return null.
            var readers = GetDynamicStoreReaders();
            var matchedIndex = FindDynamicStore(readers, at);

            if (matchedIndex == null)
            {
                throw new ArchiveInternalException("No one archive thinning layers for reading");
            }

            _currentTime = at;
            Move(matchedIndex.Server, at, searchType);
        }

        public void Dispose()
        {
            ResetReader();
        }

        #region Методы IChunkReader

        public MediaChunkWithDependencies[] ReadChunks(ArchiveCommon.ChunkRequest token, out MediaStreamStatuses status)
        {
            // The current stream is read first. ProcessResult may then switch layers, which drops
            // the rest of this batch.
            var originalResult = ((ArchiveCommon.IChunkReader<MediaChunkWithDependencies>)_sreamReader).ReadChunks(token, out status);
            var earlierReaders = GetDynamicStoreReaders();
            var chunks = new List<MediaChunkWithDependencies>();
            ProcessResult(chunks, originalResult, earlierReaders, token);

            // An empty read that ends in WriteTimeInFuture with ZeroData off tries a higher layer,
            // and if none exists the empty result is returned. Because of short-circuiting,
            // ReaderInLowerLayerAndDataIsAv and the layer switch it performs run only in that
            // case.
            if (!token.ZeroData && ChunkWriteInFuture(originalResult, status) && !ReaderInLowerLayerAndDataIsAv(earlierReaders, token))
            {
                return chunks.ToArray();
            }

            // Every other case, and a successful switch, tops up the request from the current
            // reader, which may now be a new one.
            ReplaceReaderByWhole(token, chunks, ref status);
            return chunks.ToArray();
        }

#endregion

        #region Закрытые методы

        /// <summary>
        /// The lowest-indexed layer whose last-modified time is not after date wins. With index 0
        /// at 10:00 and index 1 at 08:00, a date of 09:00 rejects index 0 and returns index 1.
        /// </summary>
        private ServerStamp FindDynamicStore(List<ServerStamp> readers, DateTime date)
        {
            var stores = new List<ServerStamp>(readers);

            stores.Sort((left, right) => Compare(left.Server.Index, right.Server.Index));

            foreach (var store in stores)
            {
                if (store.Timestamp <= date)
                {
                    return store;
                }
            }

            var resultStores = new List<ServerStamp>(readers);
            // No layer qualified, for example a date of 07:00 in the case above. The
            // earliest-timestamped layer is taken instead, index 1 at 08:00 there, or null if the
            // list is empty.
            resultStores.Sort(OrderByNearest);

            return resultStores.FirstOrDefault();
        }

        /// <summary>
        /// Switches to the lowest-indexed layer whose index is above the current one, reopens it at
        /// _currentTime with a nearest search, and reports whether a switch happened.
        /// </summary>
        private bool ReaderInLowerLayerAndDataIsAv(List<ServerStamp> earlierReaders, ArchiveCommon.ChunkRequest token)
        {
            var stores = new List<ServerStamp>(earlierReaders);
            stores.Sort((left, right) => Compare(left.Server.Index, right.Server.Index));
            var current = _streamReader.GetSource().Index;
            foreach (var earlierReader in stores)
            {
                var earlier = earlierReader.Server.Index;
                if (!token.ZeroData && earlier > current)
                {
                    Move(earlierReader.Server, _currentTime, SearchTypes.Nearest);
                    return true;
                }
            }
            return false;
        }

        private void ReplaceReaderByWhole(ArchiveCommon.ChunkRequest token, List<MediaChunkWithDependencies> chunks, ref MediaStreamStatuses status)
        {

            // A ZeroData request that ran into WriteTimeInFuture keeps only what it has already
            // collected.
            if (ResultHasNotWholeRecord(token, status))
            {
                return;
            }

            // With PacketPerToken 10 and 4 chunks collected, a new request for 6 is read
            // recursively. The nested call's status replaces this one, and its own top-up can
            // recurse again while fewer chunks come back than requested.
            if (token.PacketPerToken - chunks.Count > 0)
            {
                var newToken = new ArchiveCommon.ChunkRequest
                {
                    BreakOnFirstRecordWriteInFutureOrLoop = token.BreakOnFirstRecordWriteInFutureOrLoop,
                    PacketPerToken = token.PacketPerToken - chunks.Count,
                    ZeroData = token.ZeroData,
                    DontCrossThinningLayerWriteTimeGap = token.DontCrossThinningLayerWriteTimeGap
                };

                var items = ReadChunks(newToken, out status);
                chunks.AddRange(items);
            }
        }

        private void ProcessResult(List<MediaChunkWithDependencies> chunks, MediaChunkWithDependencies[] items, List<ServerStamp> earlierReaders, ArchiveCommon.ChunkRequest token)
        {
            foreach (var resultChunk in items)
            {
                // Each packet's time picks the layer FindDynamicStore would open at that time. If
                // ChunkInInterval rejects that layer, the reader jumps to it at its last-modified
                // time with a forward search, and this chunk and all later ones in the batch are
                // dropped.
                var packetTime = resultChunk.Chunk.Packet.Info.Time;
                var closestStore = FindDynamicStore(earlierReaders, packetTime);

                if (!ChunkInInterval(token, closestStore))
                {
                    Move(closestStore.Server, closestStore.Timestamp, SearchTypes.Forward);
                    return;
                }

                chunks.Add(resultChunk);
                // _currentTime follows the last accepted packet.
                NonMemoryOptimization(chunks);
            }
            return;
        }

        private void Move(ArchiveKey index, DateTime at, SearchTypes searchType)
        {
            // The old pair is disposed before the new one is opened.
            ResetReader();
            _streamReader = new ProviderMediaReader(index, _dsTimeReader, _pastDependency);
            _sreamReader = _streamReader.CreateReader(at, searchType);
        }

        private bool ChunkInInterval(ArchiveCommon.ChunkRequest token, ServerStamp index)
        {
            if (index == null) // Не ожидаемая ситуация. Когда сделан полный поиск и хранилища найти не удалось
            {
                return true;
            }
            var current = _streamReader.GetSource().Index;
            var candidate = index.Server.Index;
            // With ZeroData off every chunk is accepted. With ZeroData on a chunk is kept only
            // when its layer is the current one or has a higher index; for example, with current
            // index 1, a packet whose time selects index 0 forces a switch to index 0.
            return index.Server.Equals(_streamReader.GetSource()) || current < candidate || !token.ZeroData;
        }

        private static bool ChunkWriteInFuture(MediaChunkWithDependencies[] originalResult, MediaStreamStatuses status)
        {
            return originalResult.Length == 0 && status == MediaStreamStatuses.WriteTimeInFuture;
        }

        /// <summary>
        /// Сравнение величин возрастания или убывания индекса динамического хранилища
        /// </summary>
        /// <param name="indexLeft">Параметр слева</param>
        /// <param name="indexRight">Параметр справа</param>
        /// <returns>Результат сравнения</returns>
        private static int Compare(int indexLeft, int indexRight)
        {
            return indexLeft.CompareTo(indexRight);
        }

        /// <summary>
        /// Сравнение разницы по уровню динамического хранилища
        /// </summary>
        /// <param name="left">Динамическое хранилище</param>
        /// <param name="right">Динамическое хранилище</param>
        /// <returns>0 - если совпали, -1 если слева, 1 если справа</returns>
        private static int OrderByNearest(ServerStamp left, ServerStamp right)
        {
            // Earliest last-modified time comes first and ties go to the lower index, which
            // decides FindDynamicStore's fallback choice.
            var resultByTime = left.Timestamp.CompareTo(right.Timestamp);

            if (resultByTime != 0) return resultByTime;

            return Compare(left.Server.Index, right.Server.Index);
        }

        private bool ResultHasNotWholeRecord(ArchiveCommon.ChunkRequest token, MediaStreamStatuses status)
        {
            return status == MediaStreamStatuses.WriteTimeInFuture && token.ZeroData;
        }

        private void NonMemoryOptimization(List<MediaChunkWithDependencies> chunks)
        {
            if (chunks.Any())
            {
                _currentTime = chunks.Last().Chunk.Packet.Info.Time;
            }
        }

        private void ResetReader()
        {
            // A using block on a null reference does not call Dispose, so this also works before
            // anything is opened. The fields keep pointing at disposed objects until Move
            // reassigns them.
            using (_sreamReader) { }
            using (_streamReader) { }
        }

        private List<ServerStamp> GetDynamicStoreReaders()
        {
            var result = new List<ServerStamp>();
            foreach (var index in ArchiveKey.CreateKeys(_dsIndexReader))
            {
                DateTime startWrite;
                var validCheckStore = TryGetDeviceThinningLayerStartWriteTime(index, out startWrite);

                if (!validCheckStore)
                {
                    continue;
                }

                var reader = new ServerStamp(index, startWrite);
                result.Add(reader);

            }
            return result;
        }

        private bool TryGetDeviceThinningLayerStartWriteTime(ArchiveKey index, out DateTime startWrite)
        {
            // A layer's start time is the repository's last-modified time for its key; keys
            // without one are skipped by GetDynamicStoreReaders.
            return _dsTimeReader.Repository().TryGetLastModified(index, out startWrite);
        }

#endregion
    }
}
