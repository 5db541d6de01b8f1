/*
 * Declares a store of records that can be counted, read, saved, updated, deleted and queried from
 * a date with an offset and count.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ColorTools
{
    public interface IRecordStore
    {
        DateTime LastUpdated();

        int GetRecordsCount();

        /// <summary>
        /// Reads and deletes work on entity keys, while saves and updates take timestamp sources.
        /// </summary>
        IEnumerable<IEntityKey> ReadRecords();

        void SaveRecords(IEnumerable<ITimestampSource> records);

        void UpdateRecords(IEnumerable<ITimestampSource> records);

        void DeleteRecords(IEnumerable<IEntityKey> records);

        int CountSince(DateTime since);

        IEnumerable<ITimestampSource> QueryRecords(DateTime dateTime, int offset, int count);
    }
}
