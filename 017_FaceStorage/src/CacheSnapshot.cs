/*
 * Bundles the result of one cache read: face groups, records, the ids of removed records, binary
 * data per record id, and the UTC time the snapshot stands for. The constructor keeps the given
 * collections as they are, and every accessor returns that same instance, so a change made through
 * one caller is seen by every holder of the snapshot.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceStorage
{
    internal class CacheSnapshot
    {
        private readonly List<FaceGroup>
            _groups;

        private readonly List<FaceRecord> _records;
        private readonly List<Guid> _removedRecordIds;
        /// <summary>
        /// Each record id maps to a list, so one record can carry several binary entries.
        /// </summary>
        private readonly Dictionary<Guid, List<FaceRecordBinaryData>> _recordBinaryData;
        private readonly DateTime _timestampUtc;

        public CacheSnapshot(
            List<FaceGroup> groups,
            List<FaceRecord> records,
            List<Guid> removedRecordIds,
            Dictionary<Guid, List<FaceRecordBinaryData>> recordBinaryData,
            DateTime timestampUtc
        )
        {
            _groups = groups;
            _records = records;
            _removedRecordIds = removedRecordIds;
            _recordBinaryData = recordBinaryData;
            _timestampUtc = timestampUtc;
        }

        public List<FaceGroup> Groups => _groups;

        public List<FaceRecord> GetRecords()
        {
            return _records;
        }

        public List<Guid> GetRemovedIds()
        {
            return _removedRecordIds;
        }

        public Dictionary<Guid, List<FaceRecordBinaryData>> GetRecordBinaryData()
        {
            return _recordBinaryData;
        }

        public DateTime GetTimestamp()
        {
            return _timestampUtc;
        }
    }
}
