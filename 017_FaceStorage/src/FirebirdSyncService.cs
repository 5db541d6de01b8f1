using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ArchiveSearch;
using Diagnostics2;

// The face database replication the Firebird face storage starts when the face database is
// on a dedicated server: it copies the main database's tables into the replica on the system
// database server, table by table in the storage context's order.
namespace FaceStorage
{
    internal interface IFaceSyncService : IDisposable
    {
        void EnableAndInitializeStatusTracking(Action replicaSynchronized);

        void EnableAndRunStatusProcessing(Action replicaFailed);

        void SetReplicaState();

        void ForceReconnect();
    }

    /// <summary>
    /// Copies the main database into the replica: rows the main database no longer has are
    /// deleted from the replica, rows changed since the replica's last change stamp are updated
    /// or inserted. A pass runs at each period, on SetReplicaState and after each change
    /// (ForceReconnect); a pass that succeeds calls the tracking handler, one that fails the
    /// processing handler.
    /// </summary>
    internal class FirebirdSyncService : IFaceSyncService
    {
        private const int PageSize = 500;
        private static readonly TimeSpan Period = TimeSpan.FromSeconds(30);

        private readonly IStorageContext _tables;
        private readonly IDatabaseReference _replica;
        private readonly IDatabaseReference _main;
        private readonly string _hostId;
        private readonly Guid _id;
        private readonly object _passLock = new object();
        private Action _replicaSynchronized;
        private Action _replicaFailed;
        private Timer _timer;
        private bool _disposed;

        public FirebirdSyncService(IStorageContext tables, IDatabaseReference replica, IDatabaseReference main, string hostId, Guid id)
        {
            _tables = tables;
            _replica = replica;
            _main = main;
            _hostId = hostId;
            _id = id;
        }

        public void EnableAndInitializeStatusTracking(Action replicaSynchronized)
        {
            _replicaSynchronized = replicaSynchronized;
        }

        public void EnableAndRunStatusProcessing(Action replicaFailed)
        {
            _replicaFailed = replicaFailed;
            _timer = new Timer(_ => RunPass(), null, Period, Period);
        }

        public void SetReplicaState() => RunPass();

        public void ForceReconnect() => Task.Run(() => RunPass());

        /// <summary>
        /// One replication pass; passes do not overlap.
        /// </summary>
        private void RunPass()
        {
            if (!Monitor.TryEnter(_passLock))
                return;
            try
            {
                if (_disposed)
                    return;
                if (!_main.Open() || !_replica.Open())
                    throw new FaceRecognition.FaceException("Replication: a database could not be opened");
                foreach (var table in _tables.GetTableDescriptors().OrderBy(t => t.Order))
                    CopyTable(_tables.CreateTable(table.Name, _main), _tables.CreateTable(table.Name, _replica));
                _replicaSynchronized?.Invoke();
            }
            catch (Exception e)
            {
                ErrorLogger.LogError(e, $"Face database replication {_id} ({_hostId}) failed");
                _main.Close();
                _replica.Close();
                _replicaFailed?.Invoke();
            }
            finally
            {
                Monitor.Exit(_passLock);
            }
        }

        private static void CopyTable(Repository main, Repository replica)
        {
            var mainKeys = new HashSet<KeyEntity>(main.GetAllKeys());
            var replicaKeys = new HashSet<KeyEntity>(replica.GetAllKeys());
            var removed = replicaKeys.Where(k => !mainKeys.Contains(k)).ToList();
            if (removed.Count > 0)
                replica.DeleteAll(removed);

            var since = replica.GetLastTimestamp();
            for (var skip = 0; ; skip += PageSize)
            {
                var page = main.GetPage(since, skip, PageSize).ToList();
                var updated = page.Where(r => replicaKeys.Contains(r.Owner)).ToList();
                var added = page.Where(r => !replicaKeys.Contains(r.Owner)).ToList();
                if (updated.Count > 0)
                    replica.UpdateAll(updated);
                if (added.Count > 0)
                    replica.InsertAll(added);
                foreach (var record in added)
                    replicaKeys.Add(record.Owner);
                if (page.Count < PageSize)
                    break;
            }
        }

        public void Dispose()
        {
            _timer?.Dispose();
            lock (_passLock)
            {
                _disposed = true;
                _main.Close();
                _replica.Close();
            }
        }
    }
}
