using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FaceRecognition.Common;

namespace FaceStorage
{
    /// <summary>
    /// FaceCache keeps records, binary face data and groups in memory behind one lock, and keeps
    /// the face index in step with them by record id. Most paths that remove a record drop the id
    /// from the index and dictionaries together.
    /// </summary>
    class FaceCache : IFaceDataSession, IDisposable
    {
        public event Action ReadyChanged;

        public event Action SynchronizingChanged;

        /// <summary>
        /// Keyed by record id; the same id keys _binaryByRecordId and the entries added to the face
        /// index.
        /// </summary>
        private readonly Dictionary<Guid, FaceRecord> _recordsById;

        /// <summary>
        /// A snapshot replaces the whole list for a record rather than merging into it.
        /// </summary>
        private readonly Dictionary<Guid, List<FaceRecordBinaryData>> _binaryByRecordId;

        private List<FaceGroup> _faceGroups;

        /// <summary>
        /// Guards the dictionaries, the group list and index changes; the two flag fields and their
        /// events are changed outside it.
        /// </summary>
        private readonly object _syncRoot;

        private readonly IFaceIndex _similarCoineDetector;

        private readonly IFaceIndexMapper _indexer;

        private readonly IFaceRecognitionEngine _configReader;

        /// <summary>
        /// Timestamp of the last applied snapshot; stays DateTime.MinValue until ApplyOperation
        /// runs.
        /// </summary>
        private DateTime _updateLastMoment = DateTime.MinValue;

        private bool _updateAvailable;

        private bool _updateLast;

        public FaceCache(IFaceIndex detector, IFaceRecognitionEngine eventService)
        {
            _similarCoineDetector = detector;
            // The mapper turns compressed face indexes from snapshots into features the face index
            // accepts.
            _indexer = eventService.GetIndexMapper();
            _recordsById = new Dictionary<Guid, FaceRecord>();
            _faceGroups = new List<FaceGroup>();
            _binaryByRecordId = new Dictionary<Guid, List<FaceRecordBinaryData>>();
            _syncRoot = new object();
            _configReader = eventService;
        }

        /// <summary>
        /// Caps how many records stay after a snapshot is applied; a negative value turns the cap
        /// off.
        /// </summary>
        public int Version => _configReader.ThreadCount;

        public DateTime LastModified => _updateLastMoment;

        public void Dispose()
        {
            // With the handlers cleared, later flag changes notify no one.
            ReadyChanged = null;
            SynchronizingChanged = null;
        }

        public IFaceIndex GetFaceIndex()
        {
            return _similarCoineDetector;
        }

        /// <summary>
        /// Every record in cache.GetRecords() must have an entry in GetRecordBinaryData(), or the
        /// lookup throws KeyNotFoundException and the rest of the snapshot is not applied.
        /// </summary>
        public void ApplyOperation(CacheSnapshot cache)
        {
            lock (_syncRoot)
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                _updateLastMoment = cache.GetTimestamp();
                _faceGroups = cache.Groups;

                var removedFromCache = _recordsById.Select(rec => rec.Key).Where(id => !cache.GetRemovedIds().Contains(id)).ToList();
                foreach (var id in removedFromCache)
                {
                    _recordsById.Remove(id);
                    _similarCoineDetector.Remove(id);
                }

                foreach (var record in cache.GetRecords())
                {
                    var recordId = record.Id;

                    // Existing index entries are removed before re-adding, so the index does not
                    // hold old and new features for the same id.
                    if (_recordsById.ContainsKey(recordId))
                    {
                        _recordsById[recordId] = record;
                        _binaryByRecordId[recordId] = cache.GetRecordBinaryData()[recordId];
                        _similarCoineDetector.Remove(recordId);
                    }
                    else
                    {
                        _recordsById.Add(recordId, record);
                        _binaryByRecordId[recordId] = cache.GetRecordBinaryData()[recordId];
                    }

                    int countFaces = 0;
                    // A face that fails to deserialize is logged and skipped, so one bad entry
                    // does not stop the record or the snapshot; faces that are not recognizable
                    // are skipped without logging.
                    foreach (var faceBinary in cache.GetRecordBinaryData()[recordId])
                    {
                        try
                        {
                            if (!faceBinary.FaceCompressedIndex.IsRecognizableFace)
                                continue;

                            var deserialized = _indexer.ToFeatures(faceBinary.FaceCompressedIndex);
                            _similarCoineDetector.Add(deserialized, recordId);
                            countFaces++;
                        }
                        catch (Exception)
                        {
                            Diagnostics2.ErrorLogger.Error(
                                $"Failed to deserialize FaceCompressedIndex of the record. Id: {record.Id} FullName: {record.LastName} {record.FirstName} {record.Patronymic}");
                        }
                    }

                    // Zero means no face of the record reached the index; the record still stays
                    // in the cache.
                    if (countFaces == 0)
                        Diagnostics2.ErrorLogger.Info(
                            $"Cache record without indexes. Id: {record.Id} FullName: {record.LastName} {record.FirstName} {record.Patronymic}.");
                }

                // Trimming runs after the merge, so newly added records count toward the cap.
                RemoveRedundantRecordsIfNeeded();

                sw.Stop();
                if (cache.GetRecords().Count > 0)
                    Diagnostics2.ErrorLogger.Info(
                        $"Added or updated {cache.GetRecords().Count} persons ({cache.GetRecordBinaryData().Count} indexes) in server cache, time elapsed {sw.ElapsedMilliseconds}ms");
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; the lock only covers the return itself.
        /// </summary>
        public Dictionary<Guid, FaceRecord> GetRecords()
        {
            lock (_syncRoot)
            {
                return _recordsById;
            }
        }

        /// <summary>
        /// Unlike GetRecords and GetBinaryData, this returns a copy, so callers can change it
        /// without touching the cache.
        /// </summary>
        public List<FaceGroup> GetGroups()
        {
            lock (_syncRoot)
            {
                return _faceGroups.ToList();
            }
        }

        public Dictionary<Guid, List<FaceRecordBinaryData>> GetBinaryData()
        {
            lock (_syncRoot)
            {
                return _binaryByRecordId;
            }
        }

        /// <summary>
        /// Replaces the record and its index entries; _binaryByRecordId is left as it was. The two
        /// steps take the lock separately, so another thread can see the new record before its
        /// indexes.
        /// </summary>
        public void SaveRecord(FaceRecord record, List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> indexes)
        {
            SetRecordById(record);
            SetIndexesById(record.Id, indexes);
        }

        public void DeleteRecord(FaceRecord record)
        {
            SetRecordById(record);
        }

        private void SetRecordById(FaceRecord record)
        {
            lock (_syncRoot)
            {
                _recordsById[record.Id] = record;
            }
        }

        /// <summary>
        /// The new features replace the id's earlier entries in the index; an empty sequence only
        /// removes them.
        /// </summary>
        private void SetIndexesById(Guid recordId, IEnumerable<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> indexes)
        {
            lock (_syncRoot)
            {
                _similarCoineDetector.Remove(recordId);
                foreach (var binary in indexes)
                    _similarCoineDetector.Add(binary, recordId);
            }
        }

        /// <summary>
        /// An id missing from the dictionaries is ignored there, since Dictionary.Remove does
        /// nothing for a missing key.
        /// </summary>
        public void RemoveRecords(List<Guid> recordIds)
        {
            lock (_syncRoot)
            {
                foreach (var id in recordIds)
                {
                    _recordsById.Remove(id);
                    _similarCoineDetector.Remove(id);
                    _binaryByRecordId.Remove(id);
                }
            }
        }

        /// <summary>
        /// Works on a copy: drops every stored group whose Id matches an incoming one, then appends
        /// all incoming groups. Example: stored A, B and incoming B', C give A, B', C. Calling
        /// GetGroups here re-enters the same lock, which Monitor allows on the owning thread.
        /// </summary>
        public void SaveGroups(List<FaceGroup> groups)
        {
            lock (_syncRoot)
            {
                var groupsNew = GetGroups();

                groups.ForEach(group =>
                {
                    groupsNew.RemoveAll(faceGroup => faceGroup.Id == group.Id);
                });

                groupsNew.AddRange(groups);

                _faceGroups = groupsNew;
            }
        }

        /// <summary>
        /// Matching is by Id only, so a passed group whose other fields differ still removes the
        /// stored one.
        /// </summary>
        public void RemoveGroups(List<FaceGroup> groups)
        {
            lock (_syncRoot)
            {
                var groupsNew = GetGroups();

                groups.ForEach(group =>
                {
                    groupsNew.RemoveAll(faceGroup => faceGroup.Id == group.Id);
                });

                _faceGroups = groupsNew;
            }
        }

        public bool IsTransactionOpen()
        {
            return _updateAvailable;
        }

        /// <summary>
        /// The event fires only on a real change; setting the current value again raises nothing.
        /// </summary>
        public void SetTransactionOpen(bool value)
        {
            if (_updateAvailable != value)
            {
                _updateAvailable = value;
                SynchronizingChanged?.Invoke();
            }
        }

        public bool IsAutoCommit()
        {
            return _updateLast;
        }

        /// <summary>
        /// Same pattern as SetTransactionOpen, but raising ReadyChanged.
        /// </summary>
        public void SetAutoCommit(bool value)
        {
            if (_updateLast != value)
            {
                _updateLast = value;
                ReadyChanged?.Invoke();
            }
        }

        /// <summary>
        /// Keeps the first Version records in the dictionary's enumeration order and removes the
        /// rest from all three stores. Example: Version 100 and 130 records give
        /// redundantRecordsCount 30, so Skip(100).Take(30) removes the last 30 ids. Version 0
        /// empties a non-empty cache.
        /// </summary>
        private void RemoveRedundantRecordsIfNeeded()
        {
            if (Version < 0)
                return;

            if (_recordsById.Count <= Version)
                return;

            var redundantRecordsCount = _recordsById.Count - Version;

            // ToList copies the ids first, since removing from a dictionary while enumerating its
            // keys would throw.
            var removing = _recordsById.Keys.Skip(Version).Take(redundantRecordsCount).ToList();
            foreach (var recordId in removing)
            {
                _recordsById.Remove(recordId);
                _binaryByRecordId.Remove(recordId);
                _similarCoineDetector.Remove(recordId);
            }
        }
    }

    /// <summary>
    /// Pairs a cache session with its updater under the server host key; disposing the entry
    /// disposes both, cache first.
    /// </summary>
    internal class CacheEntry : IDisposable
    {
        private readonly string _serverHost;

        private readonly IFaceDataSession _cache;

        private readonly CacheUpdater _dataClient;

        public CacheEntry(string serverHost, IFaceDataSession cache, CacheUpdater dataClient)
        {
            _serverHost = serverHost;
            _cache = cache;
            _dataClient = dataClient;
        }

        public string Key => _serverHost;

        public IFaceDataSession Cache => _cache;

        public CacheUpdater Resource => _dataClient;

        public void Dispose()
        {
            Cache.Dispose();
            Resource.Dispose();
        }
    }
}
