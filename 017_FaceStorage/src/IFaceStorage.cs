/*
 * Declares a disposable storage service with flush-handler registration and removal, running and
 * pending-change checks, a Commit step, a load figure, and command submission through two kinds of
 * runner. The remaining members are asynchronous reads and writes of face records, patterns,
 * persons and groups, so callers must await each Task to know the write finished.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using FaceRecognition.Common;

    internal interface IFaceStorage : IDisposable
    {
        void AddFlushHandler(Action handler);

        void RemoveFlushHandler(Action handler);

        bool IsRunning();

        SyncFlags GetSession();

        void Submit(IFaceCommandRunner commandRunner, IExternalFaceCommandRunner externalCommandRunner);

        bool HasPendingChanges();

        /// <summary>
        /// HasPendingChanges and Commit form a pair: a caller can check for pending work before
        /// asking for it to be committed.
        /// </summary>
        void Commit();

        double GetLoad();

        Task<CacheSnapshot> GetRecordsSinceAsync(DateTime since);

        Task ReplacePatternsAsync(FaceRecord record, FacePatterns patterns);

        Task RemovePersonsAsync(List<Guid> personIds);

        Task UpdatePatternsAsync(FaceRecord record, FacePatterns patterns);

        Task SaveRecordAsync(FaceRecord record);

        Task<FacePatterns> GetPatternsAsync(Guid personId);

        Task SaveGroupsAsync(List<FaceGroup> groups);

        Task RemoveGroupsAsync(List<FaceGroup> groups);

        Task UpdateGroupsAsync(List<FaceGroup> groups);
    }
}
