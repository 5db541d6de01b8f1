/*
 * Contract for a car store that is initialized from a card snapshot, returns its records and
 * groups as lists, and adds or removes them synchronously.
 */
using System.Collections.Generic;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal interface ICarDataStore
    {
        void Initialize(CardSnapshot snapshot);
        List<CarRecord> GetRecords();
        List<CarGroup> GetGroups();
        void AddRecord(CarRecord record);
        void AddGroup(CarGroup group);
        void RemoveRecord(CarRecord record);
        void RemoveGroup(CarGroup group);
    }
}
