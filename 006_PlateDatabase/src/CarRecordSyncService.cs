/*
 * Keeps a persistent storage session and a server cache of car records and groups in step. Reads
 * are served from the cache alone, while each write is first awaited against storage and only then
 * applied to the cache, so a failed storage call leaves the cache untouched. Before a record is
 * written, its group list is rebuilt against the groups currently in the cache. Removing or
 * updating a group then rewrites every cached record that referred to it, in storage and in the
 * cache, one record at a time.
 */
using PlateRecognition.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PlateDatabase
{
    /// <summary>
    ///   Дополнительный слой по добавлению/изменения/удаления записей из БД.
    /// </summary>
    internal class CarRecordSyncService : ICarStore
    {
        /// <summary>
        /// Source for all reads and for the group list that records are rebuilt against.
        /// </summary>
        private readonly ICarDataStore _serverCache;
        /// <summary>
        /// Receives every write before the cache does.
        /// </summary>
        private readonly ICarSession _storage;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="carDatabaseServerCache">Ссылка на кеш записей базы данных.</param>
        /// <param name="carDatabaseStorage">Ссылка на хранилище базы данных.</param>
        public CarRecordSyncService(ICarDataStore carDatabaseServerCache, ICarSession carDatabaseStorage)
        {
            if (carDatabaseServerCache == null)
            {
                throw new ArgumentNullException(nameof(carDatabaseServerCache));
            }

            if (carDatabaseStorage == null)
            {
                throw new ArgumentNullException(nameof(carDatabaseStorage));
            }

            _serverCache = carDatabaseServerCache;
            _storage = carDatabaseStorage;
        }

        /// <summary>
        ///   Получить список записей из базы данных.
        /// </summary>
        /// <returns>Данные записи.</returns>
        public List<CarRecord> GetRecords()
        {
            return _serverCache.GetRecords();
        }

        /// <summary>
        ///   Получить список групп.
        /// </summary>
        /// <returns>Список групп.</returns>
        public List<CarGroup> GetGroups()
        {
            return _serverCache.GetGroups();
        }

        /// <summary>
        /// Stores a copy of the record whose groups have been rebuilt against the cached groups,
        /// not the caller's object. Groups missing from the cache are dropped from the copy.
        /// </summary>
        public async Task AddRecordAsync(CarRecord record)
        {
            List<CarGroup> list = _serverCache.GetGroups();
            record = UpdateRecordGroups(list, record);
            await _storage.AddRecordAsync(record);
            _serverCache.AddRecord(record);
        }

        /// <summary>
        /// Удалить запись из БД.
        /// </summary>
        /// <param name="record">Запись.</param>
        public async Task RemoveRecordAsync(CarRecord record)
        {
            // Storage is removed from first; if that await throws, the record stays in the cache.
            await _storage.RemoveRecordAsync(record);
            _serverCache.RemoveRecord(record);
        }

        /// <summary>
        /// Обновить запись в БД.
        /// </summary>
        /// <param name="record">Запись.</param>
        public async Task UpdateRecordAsync(CarRecord record)
        {
            // Same steps as adding, except storage is updated; the cache is given the copy through
            // the same AddRecord call used for new records.
            List<CarGroup> list = _serverCache.GetGroups();
            record = UpdateRecordGroups(list, record);
            await _storage.UpdateRecordAsync(record);
            _serverCache.AddRecord(record);
        }

        /// <summary>
        /// Добавить группу в БД.
        /// </summary>
        /// <param name="group">Группа.</param>
        public async Task AddGroupAsync(CarGroup group)
        {
            // The cache only learns of the group after storage accepts it.
            await _storage.AddGroupAsync(group);
            _serverCache.AddGroup(group);
        }

        /// <summary>
        /// Удалить группу.
        /// </summary>
        /// <param name="carGroup">Группа.</param>
        public async Task RemoveGroupAsync(CarGroup carGroup)
        {
            // The group leaves the cache before the group list is read, so the rebuilt records no
            // longer include it.
            await _storage.RemoveGroupAsync(carGroup);
            _serverCache.RemoveGroup(carGroup);

            List<CarRecord> records = _serverCache.GetRecords();
            List<CarGroup> groups = _serverCache.GetGroups();
            // Matches records by equality of the group object, while UpdateGroupAsync matches by
            // Id.
            IEnumerable<CarRecord> recordsToUpdate = records.Where((CarRecord record) => record.Groups.Contains(carGroup));
            // Each record is stored and then cached before the next one starts, so a failure
            // partway leaves earlier records already rewritten.
            foreach (CarRecord record in recordsToUpdate)
            {
                CarRecord recordToUpdate = UpdateRecordGroups(groups, record);
                await _storage.UpdateRecordAsync(recordToUpdate);
                _serverCache.AddRecord(recordToUpdate);
            }
        }

        /// <summary>
        /// Обновить группу в БД.
        /// </summary>
        /// <param name="updatedGroup">Группа.</param>
        public async Task UpdateGroupAsync(CarGroup updatedGroup)
        {
            await _storage.UpdateGroupAsync(updatedGroup);
            // The cache is updated before the group list is read, so the records below are rebuilt
            // against a list that already holds the updated group.
            _serverCache.AddGroup(updatedGroup);
            List<CarRecord> records = _serverCache.GetRecords();
            List<CarGroup> groups = _serverCache.GetGroups();

            List<CarRecord> recordToModify = records
                .Where((CarRecord rec) => rec.Groups.Select((CarGroup g) => g.Id).Contains(updatedGroup.Id))
                .ToList();

            List<CarRecord> updatedRecords = UpdateRecordsGroups(groups, recordToModify);
            foreach (CarRecord record in updatedRecords)
            {
                await _storage.UpdateRecordAsync(record);
                _serverCache.AddRecord(record);
            }
        }

        /// <summary>
        /// Rebuilds each record in input order; an empty input gives an empty list.
        /// </summary>
        private List<CarRecord> UpdateRecordsGroups(List<CarGroup> groups, List<CarRecord> records)
        {
            List<CarRecord> list = new List<CarRecord>();
            foreach (CarRecord item in records)
            {
                var i = UpdateRecordGroups(groups, item);
                list.Add(i);
            }

            return list;
        }

        /// <summary>
        /// Keeps a group only if it passes Contains on actualGroups and an entry with the same Id
        /// is then found there; the kept entry is the instance from actualGroups. For example,
        /// groups with Ids 1 and 2 against actual groups with Id 1 give a list holding only the
        /// actual Id 1 group.
        /// </summary>
        private CarRecord UpdateRecordGroups(List<CarGroup> actualGroups, CarRecord record)
        {
            List<CarGroup> groups = record.Groups;
            List<CarGroup> list = new List<CarGroup>();
            foreach (CarGroup item in groups)
            {
                if (actualGroups.Contains(item))
                {
                    CarGroup group = actualGroups.FirstOrDefault((CarGroup g) => g.Id == item.Id);
                    if (group != null)
                    {
                        list.Add(group);
                    }
                }
            }

            // Returns a new record with copied fields and the new group list, leaving the input
            // record's Groups unchanged.
            return new CarRecord
            {
                Id = record.Id,
                LicensePlateNumber = record.LicensePlateNumber,
                CarModel = record.CarModel,
                CarOwnerFirstName = record.CarOwnerFirstName,
                CarOwnerSecondName = record.CarOwnerSecondName,
                CarOwnerThirdName = record.CarOwnerThirdName,
                AdditionalInfo = record.AdditionalInfo,
                ExternalId = record.ExternalId,
                ExternalSysId = record.ExternalSysId,
                ExternalOwnerId = record.ExternalOwnerId,
                ModificationTimeUtc = record.ModificationTimeUtc,
                CarColor = record.CarColor,
                Groups = list
            };
        }
    }
}
