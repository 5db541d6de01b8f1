/*
 * Contract the command handlers work through: synchronous list reads of records and groups, and
 * asynchronous add, remove and update of each. Handlers await these calls and turn any exception
 * into a failed command result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal interface ICarStore
    {
        List<CarRecord> GetRecords();
        List<CarGroup> GetGroups();
        Task AddRecordAsync(CarRecord record);
        Task RemoveRecordAsync(CarRecord record);
        Task UpdateRecordAsync(CarRecord record);
        Task AddGroupAsync(CarGroup group);
        Task RemoveGroupAsync(CarGroup carGroup);
        Task UpdateGroupAsync(CarGroup carGroup);
    }
}
