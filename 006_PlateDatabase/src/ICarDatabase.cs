/*
 * Contract for synchronous access to car records and groups. Each can be listed in full, listed
 * through an IFilter, fetched by Guid, added, updated or removed. Lookup and removal are keyed by
 * Guid, while adding and updating take the whole object.
 */
using System;
using System.Collections.Generic;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal interface ICarDatabase
    {
        IEnumerable<CarRecord> GetAllRecords();
        IEnumerable<CarRecord> GetRecords(IFilter<CarRecord> filter);
        CarRecord GetRecord(Guid id);
        void AddRecord(CarRecord record);
        void UpdateRecord(CarRecord record);
        void RemoveRecord(Guid id);
        IEnumerable<CarGroup> GetAllGroups();
        IEnumerable<CarGroup> GetGroups(IFilter<CarGroup> filter);
        CarGroup GetGroup(Guid id);
        void AddGroup(CarGroup group);
        void UpdateGroup(CarGroup group);
        void RemoveGroup(Guid id);
    }
}
