/*
 * Holds the current car records and groups in memory behind one lock. Initialize swaps in a
 * snapshot's lists, the getters hand out copies, and the add and remove methods rebuild a list and
 * replace the field.
 */
using System.Collections.Generic;
using System.Linq;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal class CarCacheStore : ICarDataStore
    {
        private readonly object lockProcessRecords = new object();

        private List<CarRecord> allRecords = new List<CarRecord>();
        private List<CarGroup> groups = new List<CarGroup>();

        public void Initialize(CardSnapshot newData)
        {
            lock (lockProcessRecords)
            {
                // Takes the snapshot's list objects themselves rather than copies.
                groups = newData.Groups;
                allRecords = newData.GetRecords();
            }
        }

        public List<CarRecord> GetRecords()
        {
            lock (lockProcessRecords)
            {
                return allRecords.ToList();
            }
        }

        public List<CarGroup> GetGroups()
        {
            lock (lockProcessRecords)
            {
                return groups.ToList();
            }
        }

        public void AddRecord(CarRecord carRecord)
        {
            lock (lockProcessRecords)
            {
                // Calling GetRecords inside the held lock works because C# locks are re-entrant
                // for the same thread; it yields a working copy.
                var list = GetRecords();
                // Acts as an upsert by Id: an existing match is removed and the new record
                // appended, so ids [1,2,3] plus a new 2 give [1,3,2].
                var removeItem = list.FirstOrDefault(item => item.Id == carRecord.Id);
                if (removeItem != null)
                {
                    list.Remove(removeItem);
                }

                list.Add(carRecord);

                allRecords = list.ToList();
            }
        }

        public void AddGroup(CarGroup carGroup)
        {
            lock (lockProcessRecords)
            {
                var list = GetGroups();
                // Unlike the record path, this removes every group with the same Id, not just the
                // first.
                list.RemoveAll(item => item.Id == carGroup.Id);
                list.Add(carGroup);

                groups = list.ToList();
            }
        }

        public void RemoveRecord(CarRecord carRecord)
        {
            lock (lockProcessRecords)
            {
                var list = GetRecords();
                var removeItem = list.FirstOrDefault(item => item.Id == carRecord.Id);
                if (removeItem != null)
                {
                    list.Remove(removeItem);
                }

                allRecords = list.ToList();
            }
        }

        public void RemoveGroup(CarGroup carGroup)
        {
            lock (lockProcessRecords)
            {
                var list = GetGroups();
                // Only the first group with a matching Id is removed here.
                var removeItem = list.FirstOrDefault(item => item.Id == carGroup.Id);
                if (removeItem != null)
                {
                    list.Remove(removeItem);
                }

                groups = list.ToList();
            }
        }
    }
}
