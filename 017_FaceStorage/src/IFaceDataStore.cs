/*
 * Declares the store of face records, groups, binary data and patterns. Reads of whole collections
 * are synchronous. Pattern loading, record and group changes and archive searches return tasks.
 * Capacity and IsLoaded report state without awaiting.
 */
namespace FaceStorage
{
    /// <summary>Содержит реализацию базы данных из паттернов, найденных в контроллируемом архиве</summary>
    internal interface IFaceDataStore
    {
        System.Collections.Generic.Dictionary<System.Guid, FaceRecognition.Common.FaceRecord>
            GetRecords();

        /// <summary>Группы</summary>
        System.Collections.Generic.List<FaceRecognition.Common.FaceGroup> GetGroups();

        /// <summary>
        /// Each Guid key maps to a list of binary data items, as in IFaceDataSession.GetBinaryData.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<FaceRecognition.Common.FaceRecordBinaryData>>
            GetBinaryData();

        System.Threading.Tasks.Task<FaceRecognition.Common.FacePatterns>
            LoadPatternsAsync(System.Guid path);

        /// <summary>
        /// Adding and updating a record both take the record, its patterns and a list of compressed
        /// indexes, while single removal takes the record alone.
        /// </summary>
        System.Threading.Tasks.Task AddRecordAsync(
            FaceRecognition.Common.FaceRecord record, FaceRecognition.Common.FacePatterns pattern,
            System.Collections.Generic.List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> compressedInexes);

        System.Threading.Tasks.Task UpdateRecord(
            FaceRecognition.Common.FaceRecord record, FaceRecognition.Common.FacePatterns pattern,
            System.Collections.Generic.List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> compressedIndexes);

        System.Threading.Tasks.Task RemoveRecord(
            FaceRecognition.Common.FaceRecord record);

        /// <summary>
        /// Bulk record removal takes bare Guids, while the group methods take full FaceGroup
        /// objects.
        /// </summary>
        System.Threading.Tasks.Task
            RemoveRecords(System.Collections.Generic.List<System.Guid> face);

        System.Threading.Tasks.Task
            AddGroups(System.Collections.Generic.List<FaceRecognition.Common.FaceGroup> group);

        System.Threading.Tasks.Task
            UpdateGroups(System.Collections.Generic.List<FaceRecognition.Common.FaceGroup> group);

        System.Threading.Tasks.Task
            RemoveGroups(System.Collections.Generic.List<FaceRecognition.Common.FaceGroup> group);

        /// <summary>
        /// Takes two DateTime bounds, a list of camera Guids, an int limit and the isTaking flag,
        /// and completes with a list of archive events.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.List<Gardalor.RealTimeFrameProviding.IArchiveEvent>>
            SearchArchiveEventsAsync(
                System.DateTime topLimit, System.DateTime bottomLimit,
                System.Collections.Generic.List<System.Guid> cameraIdentities, int limit,
                bool isTaking);

        int Capacity();
        bool IsLoaded();
    }
}
