/*
 * Contract for a disposable, connection-aware session over car records and groups. It raises
 * ConnectionChanged, reports IsConnected and a SyncState, and creates card snapshots. Changes are
 * applied asynchronously, and Flush is the one synchronous call.
 */
using System;
using System.Threading.Tasks;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal interface ICarSession : IDisposable
    {
        event Action ConnectionChanged;
        bool IsConnected { get; }
        SyncState Transaction { get; }
        Task<CardSnapshot> CreateSnapshotAsync();
        Task AddRecordAsync(CarRecord record);
        Task RemoveRecordAsync(CarRecord record);
        Task UpdateRecordAsync(CarRecord record);
        Task AddGroupAsync(CarGroup group);
        Task RemoveGroupAsync(CarGroup carGroup);
        Task UpdateGroupAsync(CarGroup carGroup);
        void Flush();
    }
}
