/*
 * Keeps a face data session in step with the face storage by reading records changed since the
 * session's last modification and applying them to the session. Updates arrive from a periodic
 * background loop, from the storage's flush callback and from direct calls, and a one-slot
 * semaphore runs them one at a time. The first successful update signals the reset event that
 * WaitReady blocks on. Dispose stops the loop and unhooks the flush callback.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FaceRecognition;
using FaceRecognition.Common;
using Diagnostics2;

namespace FaceStorage
{
    internal class CacheUpdater : IDisposable
    {
        private readonly IFaceDataSession _cache;
        private readonly IFaceStorage _database;
        private readonly CancellationTokenSource
            _cachePeriodicallyUpdaterProcessCancellationTokenSource;

        /// <summary>
        /// With one slot, a flush-triggered update that arrives during a periodic one waits here
        /// until the running update releases it.
        /// </summary>
        private readonly SemaphoreSlim _updateTasksSemaphore = new SemaphoreSlim(1, 1);
        private readonly ManualResetEvent _initializationCompleted;
        private bool _initializationCompletedFlag;

        public CacheUpdater(IFaceDataSession cache, IFaceStorage database)
        {
            _cache = cache;
            _database = database;
            _cachePeriodicallyUpdaterProcessCancellationTokenSource = new CancellationTokenSource();
            _initializationCompleted = new ManualResetEvent(false);
            // The session starts with its transaction closed, and stays so until a flush-triggered
            // update or a failed storage check opens it.
            _cache.SetTransactionOpen(false);
            _database.AddFlushHandler(StorageChangedHandler);
        }

        public bool WaitReady(int wait)
        {
            return _initializationCompleted.WaitOne(wait);
        }

        public async Task UpdateCacheAsync()
        {
            try
            {
                await _updateTasksSemaphore.WaitAsync();

                // When the storage reports no pending changes, auto-commit is turned back on and
                // the throw goes to the catch below, which logs it, so no records are read.
                if (!_database.HasPendingChanges())
                {
                    _cache.SetAutoCommit(true);
                    throw new FaceException("Error initializing database");
                }

                _cache.SetAutoCommit(false);
                ErrorLogger.LogInfo("Start updating server cache");

                var timestampUtc = _cache.LastModified;
                if (timestampUtc != DateTime.MinValue)
                {
                    // Reads five minutes back from the last modification, so that recent changes
                    // are fetched again; for example, LastModified 12:00:00 queries from 11:55:00.
                    // MinValue is left as it is because subtracting from it would throw.
                    timestampUtc -= TimeSpan.FromMilliseconds(300000d);
                }

                var result = await _database.GetRecordsSinceAsync(timestampUtc);

                _cache.ApplyOperation(result);
                CheckStorageIsChanged();
                ErrorLogger.LogInfo("Updating server cache success");

                // Readiness is signalled only once, and later successful updates skip this.
                if (!_initializationCompletedFlag)
                {
                    _initializationCompletedFlag = true;
                    _initializationCompleted.Set();
                }
            }
            catch (Exception ex)
            {
                _cache.SetAutoCommit(true);
                ErrorLogger.LogError(ex, "FacedatabaseServerCacheUpdater.Could not update the cache of card files");
            }
            finally
            {
                _updateTasksSemaphore.Release();
            }
        }

        public void Dispose()
        {
            _cachePeriodicallyUpdaterProcessCancellationTokenSource.Cancel();
            _updateTasksSemaphore.Dispose();
            _database.RemoveFlushHandler(StorageChangedHandler);
        }

        public void StartPeriodicUpdate(int updateFrequency)
        {
            // The task runs without being awaited, and the token stops it from starting if Dispose
            // has already cancelled.
            Task.Run(() => CachePeriodicallyUpdaterProcess(updateFrequency), _cachePeriodicallyUpdaterProcessCancellationTokenSource.Token);
        }

        private async Task CachePeriodicallyUpdaterProcess(int updateFrequency)
        {
            try
            {
                while (!_cachePeriodicallyUpdaterProcessCancellationTokenSource.IsCancellationRequested)
                {
                    await UpdateCacheAsync();
                    // Cancellation during the delay throws OperationCanceledException, which ends
                    // the loop through the catch below.
                    await Task.Delay(updateFrequency, _cachePeriodicallyUpdaterProcessCancellationTokenSource.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // Ignore the task cancel exception.
            }
        }

        private void StorageChangedHandler()
        {
            try
            {
                // This blocks the flush callback's thread until the update finishes.
                // UpdateCacheAsync logs its own failures, so the transaction is opened even after
                // a failed update.
                UpdateCacheAsync().GetAwaiter().GetResult();
                _cache.SetTransactionOpen(true);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, "Error on process update storage");
            }
        }

        private void CheckStorageIsChanged()
        {
            if (!_database.IsRunning())
            {
                _cache.SetTransactionOpen(true);
                return;
            }

            if (!_database.GetSession().AreTablesAvailable())
            {
                _cache.SetTransactionOpen(true);
            }
        }
    }
}
