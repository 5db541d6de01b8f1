/*
 * Presents a session object (records, groups, binary data) and a persistent face storage as one
 * IFaceDataStore, and also searches an archive service for events. Reads come straight from the
 * session. Each write is awaited against storage first and only then applied to the session, so an
 * exception from storage leaves the session unchanged. Before records are written, their Groups
 * list is rebuilt from the session's current groups through AttachGroups. Group operations also
 * rewrite every record that references one of the affected groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FaceRecognition.Common;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace FaceStorage
{
    internal class FaceDataAdapter : IFaceDataStore
    {
        private readonly Gardalor.Common.IArchiveService archiveReader;
        private readonly IFaceDataSession session;
        private readonly IFaceStorage storage;

        public FaceDataAdapter(IFaceDataSession session, IFaceStorage storage, Gardalor.Common.IArchiveService archiveReader)
        {
            this.storage = storage;
            this.session = session;
            this.archiveReader = archiveReader;
        }

        /// <summary>
        /// Returns the session's Version value as is.
        /// </summary>
        public int Capacity()
        {
            return session.Version;
        }

        /// <summary>
        /// Loaded here means the session reports an open transaction.
        /// </summary>
        public bool IsLoaded()
        {
            return session.IsTransactionOpen();
        }

        public Dictionary<Guid, FaceRecord> GetRecords()
        {
            return session.GetRecords();
        }

        public List<FaceGroup> GetGroups()
        {
            return session.GetGroups();
        }

        /// <summary>
        /// Builds a request limited to sourceIds, all event categories and the from–to range, with
        /// the archived flag passed as the inverse of excludeArchived.
        /// </summary>
        public async Task<List<IArchiveEvent>> SearchArchiveEventsAsync(DateTime from, DateTime to, List<Guid> sourceIds, int maxCount, bool excludeArchived)
        {
            var events = new List<IArchiveEvent>();
            var su = SelectedItemsStrict<Guid>.CreateStrictSelective(sourceIds);
            var opt = new Gardalor.Common.FindSpecialEventsRequest(
                su, 
                new Guid("427F1CC3-2C2F-4F50-8865-56AE99C3610D"), 
                SelectedItems<EventCategories>.CreateAll(), 
                from, 
                to, 
                !excludeArchived, 
                0, 
                maxCount, 
                (string)null, 
                (RawQueryOptions)null,
                false,
                (SelectedItemsStrict<Guid>)null
                );
            var result = await ArchiveSearch.ArchiveSearchClient.FindSpecialEventsAsync(archiveReader, opt);
            // A null result or null Events list produces an empty list, so callers always get a
            // list and never null.
            if (result?.Events != null)
            {
                events.AddRange(result.Events);
            }

            // The count is logged on every call, including when it is zero.
            Diagnostics2.ErrorLogger.Log(string.Format("REPORT: GetFacesFromArchive: read {0} events", events.Count));
            return events;
        }

        public Dictionary<Guid, List<FaceRecordBinaryData>> GetBinaryData()
        {
            return session.GetBinaryData();
        }

        public async Task<FacePatterns> LoadPatternsAsync(Guid id)
        {
            return await storage.GetPatternsAsync(id);
        }

        /// <summary>
        /// Group replacement comes first so storage and session receive the same rebuilt record.
        /// </summary>
        public async Task AddRecordAsync(FaceRecord record, FacePatterns patterns, List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> indexes)
        {
            var allGroups = session.GetGroups();
            record = ApplyExistingGroups(allGroups, record); // replace to existen groups

            await storage.ReplacePatternsAsync(record, patterns);

            session.SaveRecord(record, indexes);
        }

        public async Task RemoveRecords(List<Guid> ids)
        {
            // If storage throws, the session removal is skipped.
            await storage.RemovePersonsAsync(ids);

            session.RemoveRecords(ids);
        }

        public async Task UpdateRecord(FaceRecord record, FacePatterns patterns, List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex> indexes)
        {
            var allGroups = session.GetGroups();
            record = ApplyExistingGroups(allGroups, record); // replace to existen groups

            await storage.UpdatePatternsAsync(record, patterns);
            session.SaveRecord(record, indexes);
        }

        /// <summary>
        /// The rebuilt record is written through SaveRecordAsync and then dropped from the session
        /// with DeleteRecord.
        /// </summary>
        public async Task RemoveRecord(FaceRecord record)
        {
            var allGroups = session.GetGroups();
            record = ApplyExistingGroups(allGroups, record); // replace to existen groups

            await storage.SaveRecordAsync(record);
            session.DeleteRecord(record);
        }

        #region GROUPS

        public async Task AddGroups(List<FaceGroup> groups)
        {
            await storage.SaveGroupsAsync(groups);
            session.SaveGroups(groups);
        }

        /// <summary>
        /// Records are rebuilt while the session still holds the groups; Except removes them from
        /// the attached list anyway.
        /// </summary>
        public async Task UpdateGroups(List<FaceGroup> groups)
        {
            await storage.RemoveGroupsAsync(groups);

            var newRecords = GetRecordsWithoutGroups(groups);

            foreach (var record in newRecords)
            {
                await storage.SaveRecordAsync(record);
                session.DeleteRecord(record);
            }

            session.RemoveGroups(groups);
        }

        /// <summary>
        /// Groups are saved first so the session group list read below already contains them when
        /// records are rebuilt.
        /// </summary>
        public async Task RemoveGroups(List<FaceGroup> groups)
        {
            await storage.UpdateGroupsAsync(groups);
            session.SaveGroups(groups);

            // Despite the names, allStoreGroups holds the record dictionary and allRecords the
            // group list.
            var allStoreGroups = session.GetRecords();
            var allRecords = session.GetGroups();
            // Matching uses List.Contains, so it depends on FaceGroup equality.
            var existsRecords = allStoreGroups.Values.Where(rec => rec.Groups.Any(groups.Contains)).ToList(); // find records that contains changes groups
            var newRecords = AttachGroups(allRecords, existsRecords);
            foreach (var record in newRecords)
            {
                await storage.SaveRecordAsync(record);
                session.DeleteRecord(record);
            }
        }

        #endregion

        /// <summary>
        /// Creates a new FaceRecord for each input with the listed fields copied and Groups
        /// replaced by the elements of groups that the record contains. The order follows groups,
        /// not the record. For example, groups [A,B,C] and record.Groups [C,X,A] give [A,C], and X
        /// is dropped. An empty records list returns an empty list.
        /// </summary>
        public List<FaceRecord> AttachGroups(List<FaceGroup> groups, List<FaceRecord> records)
        {
            var collection = new List<FaceRecord>();
            foreach (var record in records)
            {
                var recordGroups = groups.Where(faceGroup => record.Groups.Contains(faceGroup)).ToList();
                var newRecord = new FaceRecord
                {
                    Id = record.Id,
                    ExternaSyslId = record.ExternaSyslId,
                    ExternalId = record.ExternalId,
                    LastName = record.LastName,
                    FirstName = record.FirstName,
                    Patronymic = record.Patronymic,
                    Groups = recordGroups,
                    AdditionalInfo = record.AdditionalInfo,
                    ModificationTimeUtc = record.ModificationTimeUtc,
                    CreationTimeUtc = record.CreationTimeUtc
                };
                collection.Add(newRecord);
            }
            return collection;
        }

        /// <summary>
        /// First cannot fail here because AttachGroups returns exactly one record per input.
        /// </summary>
        private FaceRecord ApplyExistingGroups(List<FaceGroup> groups, FaceRecord record)
        {
            var records = new List<FaceRecord> { record };
            var list = AttachGroups(groups, records);
            return list.First();
        }

        /// <summary>
        /// Every record that references a removed group gets the remaining session groups it
        /// already had. For example, session groups [A,B], removed [B], and a record with [A,B]
        /// becomes [A]. Records without B are not returned.
        /// </summary>
        private List<FaceRecord> GetRecordsWithoutGroups(List<FaceGroup> groups)
        {
            var allServerGroups = session.GetGroups();
            var allStoreGroups = session.GetRecords();
            // Except also drops duplicate entries from the session list.
            var newGroups = allServerGroups.Except(groups).ToList();
            var existsRecords = allStoreGroups.Values.Where(rec => rec.Groups.Any(groups.Contains)).ToList(); // find records that contains removed groups
            var newRecords = AttachGroups(newGroups, existsRecords);
            return newRecords;
        }
    }
}
