/*
 * One participant in a SyncScheduler's rotation: Open blocks until the scheduler releases the
 * entry, then hands out a single Lease, and the entry records when leases start and when a
 * cooldown begins. All state is guarded by the scheduler's shared lock object, so the scheduler
 * can read every entry's lease, last start and cooldown consistently while ranking them. Release
 * signals the event that Open waits on, and the lease's released handler clears the lease and
 * resets the event, so the next Open has to wait for another release. Tick, driven by the
 * scheduler, checks lease expiry and ends cooldowns.
 */
using System;
using System.Threading;
using ArchiveCommon;

namespace ArchiveStorage
{
    class ScheduledEntry : ISession, IDisposable
    {
        /// <summary>
        /// Manual-reset: once Release sets it, it stays signalled until the lease's released
        /// handler resets it.
        /// </summary>
        private readonly ManualResetEvent releasedEvent = new ManualResetEvent(false);

        private Action disposed;

        private readonly double duration;

        public ScheduledEntry(double duration, IResettable scheduler)
        {
            this.duration = duration;
            this.scheduler = scheduler;
        }

        public void AddDisposedHandler(Action handler)
        {
            while (true)
            {
                Action current = disposed;
                Action combined = (Action) Delegate.Combine(current, handler);
                Action previous = Interlocked.CompareExchange(ref disposed, combined, current);
                if (previous == current)
                {
                    break;
                }
            }
        }

        public void RemoveDisposedHandler(Action handler)
        {
            while (true)
            {
                Action current = disposed;
                Action remaining = (Action) Delegate.Remove(current, handler);
                Action previous = Interlocked.CompareExchange(ref disposed, remaining, current);
                if (previous == current)
                {
                    break;
                }
            }
        }

        public double Duration()
        {
            return duration;
        }

        public DateTime? LeaseStartedAt()
        {
            lock (scheduler.Context())
            {
                return lastLeaseStart;
            }
        }

        public DateTime? CooldownStartedAt()
        {
            lock (scheduler.Context())
            {
                return cooldownStart;
            }
        }

        public bool IsLeased()
        {
            lock (scheduler.Context())
            {
                return lease != null;
            }
        }

        /// <summary>
        /// Its Context() object is the lock shared by every entry created by the same scheduler.
        /// </summary>
        private readonly IResettable scheduler;

        private Lease lease;

        private DateTime? lastLeaseStart;

        private DateTime? cooldownStart;

        private bool isDisposed;

        /// <summary>
        /// Returns null on timeout, when a lease is already held, or after the entry is disposed.
        /// </summary>
        public IExpirationToken Open(int timeoutMs, double lifetimeMs)
        {
            lock (scheduler.Context())
            {
                // Reset runs the scheduler's allocation, which may call Release on this entry; the
                // wait below happens outside the lock so that Release calls from other threads can
                // acquire it.
                scheduler.Reset();
            }

            if (releasedEvent.WaitOne(timeoutMs))
            {
                lock (scheduler.Context())
                {
                    // The event stays set while a lease exists, so this check is what stops a
                    // second caller from also getting a lease.
                    if (lease != null || isDisposed)
                    {
                        return null;
                    }

                    lease = new Lease(lifetimeMs);
                    lease.AddReleasedHandler(() =>
                    {
                        lock (scheduler.Context())
                        {
                            if (lease != null)
                            {
                                // A cooldown starts only when the released lease began at the same
                                // time as the previous one: with lastLeaseStart T1, a lease set to
                                // T1 starts a cooldown, a lease set to T2 does not and records T2,
                                // and a lease never given a start leaves lastLeaseStart unchanged.
                                if (LeaseStartedAt().HasValue && LeaseStartedAt() == lease.StartedAt())
                                {
                                    cooldownStart = DateTime.UtcNow;
                                }

                                if (lease.StartedAt().HasValue)
                                {
                                    lastLeaseStart = lease.StartedAt();
                                }
                            }

                            lease = null;
                            releasedEvent.Reset();
                        }
                    });

                    return lease;
                }
            }
            else
            {
                return null;
            }
        }

        public void Release()
        {
            lock (scheduler.Context())
            {
                releasedEvent.Set();
            }
        }

        public void Tick()
        {
            lock (scheduler.Context())
            {
                if (lease != null)
                {
                    lease.CheckExpiry();
                }

                if (cooldownStart.HasValue)
                {
                    // The cooldown lasts 120000 ms (two minutes), after which Reset treats the
                    // entry as waiting again.
                    if (TimeHelper.IsTimeoutExpired(DateTime.UtcNow, cooldownStart.Value, 120000, true))
                    {
                        cooldownStart = null;
                    }
                }
            }
        }

        public void Dispose()
        {
            lock (scheduler.Context())
            {
                isDisposed = true;
                releasedEvent.Set();
                if (lease != null)
                {
                    // Runs the released handler, which takes the same reentrant lock, updates the
                    // start and cooldown fields and clears the lease.
                    lease.Dispose();
                    lease = null;
                }

                // Runs the handler added by the scheduler's CreateSession, which removes this
                // entry from the scheduler's list.
                OnDisposed();
            }
        }

        private void OnDisposed()
        {
            disposed?.Invoke();
        }
    }
}
