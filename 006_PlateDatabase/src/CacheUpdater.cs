/*
 * Refreshes a store by taking a snapshot from the session and loading it, either once on demand or
 * in a loop with a fixed delay. A one-slot semaphore keeps updates from running at the same time.
 * A manual reset event is set after the first successful load, so WaitForInitialization can return
 * true. After each attempt, successful or not, the command processor is stopped when the session
 * is connected and its transaction is seeded and not migrated.
 */
using System;
using System.Threading.Tasks;
using CommonTools;

namespace PlateDatabase
{
    internal class CacheUpdater : IDisposable
    {
        private readonly ICarDataStore _cache;
        private readonly ICarSession _session;
        private readonly ICarCommandProcessor _commandProcessor;
        private readonly System.Threading.CancellationTokenSource _tokenSource;
        private readonly System.Threading.ManualResetEvent _waiter;
        private bool _notifyInitialized;
        private readonly System.Threading.SemaphoreSlim _semaphore = new System.Threading.SemaphoreSlim(1, 1);

        public CacheUpdater(ICarDataStore cache,
            ICarSession session,
            ICarCommandProcessor commandProcessor)
        {
            _cache = cache;
            _session = session;
            _commandProcessor = commandProcessor;

            _tokenSource = new System.Threading.CancellationTokenSource();
            _waiter = new System.Threading.ManualResetEvent(false);
        }

        public bool WaitForInitialization(int timeout)
        {
            return _waiter.WaitOne(timeout);
        }

        public async Task UpdateCacheAsync()
        {
            try
            {
                await _semaphore.WaitAsync();

                var newCache = await _session.CreateSnapshotAsync();
                _cache.Initialize(newCache);

                if (SuccessConditionAchieved())
                {
                    _commandProcessor.Stop();
                }

                // Set once only; later successful updates leave the event signalled, so every
                // later wait returns immediately.
                if (!_notifyInitialized)
                {
                    _notifyInitialized = true;
                    _waiter.Set();
                }
            }
            catch (Exception ex)
            {
                if (SuccessConditionAchieved())
                {
                    _commandProcessor.Stop();
                }

                AppEnvironment.LogHelper.Logger.Error(
                    ex,
                    "CardatabaseServerCacheUpdater.Could not update the cache of card files");
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void StartBackgroundUpdate(int delay)
        {
            Task.Run(() => UpdateLoop(delay), _tokenSource.Token);
        }

        private async Task UpdateLoop(int delay)
        {
            try
            {
                while (!_tokenSource.IsCancellationRequested)
                {
                    await UpdateCacheAsync();
                    // Cancelling the token ends the delay with OperationCanceledException, which
                    // the catch below turns into a normal exit of the loop.
                    await Task.Delay(delay, _tokenSource.Token);
                }
            }
            catch (OperationCanceledException) {}
        }

        /// <summary>
        /// True only when the session is connected and its transaction reports seeded but not
        /// migrated; for example, connected, seeded and not migrated gives true, while connected,
        /// seeded and migrated gives false.
        /// </summary>
        private bool SuccessConditionAchieved()
        {
            if (!_session.IsConnected)
            {
                return false;
            }

            var transaction = _session.Transaction;
            if (transaction.IsMigrated() || !transaction.IsSeeded())
            {
                return false;
            }

            return true;
        }

        public void Dispose()
        {
            // Cancelling stops the loop at its next check or delay; nothing here waits for an
            // update already in progress.
            _tokenSource.Cancel();
            _semaphore.Dispose();
        }
    }
}
