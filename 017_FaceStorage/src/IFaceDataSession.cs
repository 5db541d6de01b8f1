/*
 * Declares a disposable session over face records, groups and their binary data, with its own face
 * index, transaction and auto-commit flags, and a version and modification time. Reads return
 * whole collections. Writes go through SaveRecord, DeleteRecord, SaveGroups and the Remove
 * methods, or through a CacheSnapshot applied in one call.
 */
using System;
using System.Collections.Generic;

namespace FaceStorage
{
    /// <summary>Содержит набор данных FaceRecord, предназначеннных для работы движка распознавания лиц</summary>
    internal interface IFaceDataSession : IDisposable
    {
        /// <summary>Возвращает опознаватель лиц</summary>
        /// <returns>Опознаватель лиц</returns>
        IFaceIndex GetFaceIndex();

        void ApplyOperation(CacheSnapshot snapshot);

        System.Collections.Generic.Dictionary<System.Guid, FaceRecognition.Common.FaceRecord>
            GetRecords();

        /// <summary>Группы</summary>
        System.Collections.Generic.List<FaceRecognition.Common.FaceGroup> GetGroups();

        /// <summary>
        /// Each Guid key maps to a list, so one key can hold several binary data items.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<FaceRecognition.Common.FaceRecordBinaryData>>
            GetBinaryData();

        /// <summary>
        /// The compressed indexes are handed in beside the record, not read from it.
        /// </summary>
        void SaveRecord(
            FaceRecognition.Common.FaceRecord record,
            System.Collections.Generic.List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> compressedIndexes);

        void DeleteRecord(
            FaceRecognition.Common.FaceRecord record);

        void SaveGroups(System.Collections.Generic.List<FaceRecognition.Common.FaceGroup> group);

        /// <summary>Удаляет из хранилища указанные записи</summary>
        /// <param name="records">Идентификаторы записей</param>
        void RemoveRecords(System.Collections.Generic.List<System.Guid> records);

        /// <summary>Удаляет из хранилища указанные группы</summary>
        /// <param name="groups">Группы</param>
        void RemoveGroups(System.Collections.Generic.List<FaceRecognition.Common.FaceGroup> groups);

        bool IsTransactionOpen();
        void SetTransactionOpen(bool isOpen);

        bool IsAutoCommit();
        void SetAutoCommit(bool isAutoCommit);

        /// <summary>
        /// Version and LastModified are read-only here, and nothing in this interface sets them.
        /// </summary>
        int Version { get; }

        System.DateTime LastModified { get; }

    }
}
