/*
 * Tracks one lease on a scheduled entry: a fixed lifetime counted from construction, an optional
 * start time, and an expired flag that only changes when a check runs. IsExpired reports the
 * result of the last CheckExpiry or SetExpiration, not the current clock. Disposing the lease runs
 * the released handlers, which is how the owning entry learns the lease is gone.
 */
using System;
using System.Threading;
using ArchiveCommon;

namespace ArchiveStorage
{
    class Lease : IExpirationToken, IDisposable
    {
        private readonly object syncRoot = new object();

        /// <summary>
        /// Captured at construction, and expiry is measured from this moment rather than from
        /// startedAt.
        /// </summary>
        public readonly DateTime createdAt = DateTime.UtcNow;
        private readonly double lifetimeMs;
        private Action released;

        private DateTime? startedAt;

        private bool expired;

        public Lease(double lifetimeMs)
        {
            this.lifetimeMs = lifetimeMs;
        }

        /// <summary>
        /// Lock-free add: the compare-exchange is retried until no other thread changed the
        /// delegate between the read and the swap, so concurrent adds are not lost.
        /// </summary>
        public void AddReleasedHandler(Action handler)
        {
            while (true)
            {
                Action current = released;
                Action combined = (Action) Delegate.Combine(current, handler);
                Action previous = Interlocked.CompareExchange(ref released, combined, current);
                if (previous == current)
                {
                    break;
                }
            }
        }

        public void RemoveReleasedHandler(Action handler)
        {
            while (true)
            {
                Action current = released;
                Action remaining = (Action) Delegate.Remove(current, handler);
                Action previous = Interlocked.CompareExchange(ref released, remaining, current);
                if (previous == current)
                {
                    break;
                }
            }
        }

        public bool IsExpired()
        {
            lock (syncRoot)
            {
                return expired;
            }
        }

        public DateTime? StartedAt()
        {
            lock (syncRoot)
            {
                return startedAt;
            }
        }

        public void CheckExpiry()
        {
            lock (syncRoot)
            {
                if (TimeHelper.IsTimeoutExpired(DateTime.UtcNow, createdAt, lifetimeMs, true))
                {
                    // Nothing sets this back to false, so once a check finds the lifetime elapsed
                    // the lease stays expired.
                    expired = true;
                }
            }
        }

        public void SetExpiration(DateTime? value)
        {
            lock (syncRoot)
            {
                startedAt = value;
                // Runs while syncRoot is held; Monitor locks are reentrant, so the nested lock in
                // CheckExpiry does not deadlock.
                CheckExpiry();
            }
        }

        public void Dispose()
        {
            released?.Invoke();
        }
    }
}
