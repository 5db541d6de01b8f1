/*
 * Shares a budget of 1 among sessions: each session has a duration share, and Reset decides which
 * idle sessions may proceed by calling Release on them. One scheduler exists per id, kept in a
 * static dictionary, and its syncRoot doubles as the lock for all of its entries, so entry calls
 * made inside Reset see a consistent state. Reset runs whenever an entry's Open is called: it
 * ticks every entry, then admits never-leased and longest-idle entries, then cooling-down ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    class SyncScheduler : IResettable, ISessionFactory
    {
        private readonly object syncRoot = new object();

        private readonly List<ScheduledEntry> entries =
            new List<ScheduledEntry>();

        public object Context()
        {
            return syncRoot;
        }

        private static readonly object instancesLock = new object();

        private static readonly Dictionary<Guid, SyncScheduler> instances =
            new Dictionary<Guid, SyncScheduler>();

        public static SyncScheduler GetOrCreate(Guid id, Guid parentId)
        {
            lock (instancesLock)
            {
                SyncScheduler scheduler;
                // Repeated ids return the same instance; the lookup and the insert share one lock,
                // so two callers cannot create two schedulers for one id.
                if (!instances.TryGetValue(id, out scheduler))
                {
                    scheduler = new SyncScheduler();
                    instances.Add(id, scheduler);
                }

                return scheduler;
            }
        }

        public ISession CreateSession(double duration)
        {
            lock (Context())
            {
                ScheduledEntry entry = new ScheduledEntry(duration, this);
                // Ties the entry's Dispose to its removal from the list, so disposed entries stop
                // taking part in Reset.
                entry.AddDisposedHandler(() => { RemoveEntry(entry); });
                entries.Add(entry);

                return entry;
            }
        }

        public void Reset()
        {
            lock (Context())
            {
                foreach (ScheduledEntry entry in entries)
                {
                    entry.Tick();
                }

                // Only leased entries count as used; an entry that has been released but not yet
                // opened adds nothing here.
                double usedShare = entries.Where(sync => sync.IsLeased()).Sum(sync => sync.Duration());

                List<ScheduledEntry> waiting = entries
                    .Where(sync => !sync.IsLeased() && !sync.CooldownStartedAt().HasValue).ToList();
                // Entries that never had a lease start sort first, then those with the oldest last
                // lease start, so the longest-waiting entries get the budget first.
                waiting.Sort((left, right) =>
                {
                    if (!left.LeaseStartedAt().HasValue)
                    {
                        if (!right.LeaseStartedAt().HasValue)
                        {
                            return 0;
                        }

                        return -1;
                    }
                    else
                    {
                        if (!right.LeaseStartedAt().HasValue)
                        {
                            return 1;
                        }

                        DateTime leftTime = left.LeaseStartedAt().Value;
                        return leftTime.CompareTo(right.LeaseStartedAt().Value);
                    }
                });
                ReleaseWithinBudget(waiting, ref usedShare);

                // Cooling-down entries are offered only the budget left over after waiting
                // entries, oldest cooldown first.
                List<ScheduledEntry> coolingDown = entries
                    .Where(sync => !sync.IsLeased() && sync.CooldownStartedAt().HasValue).ToList();
                coolingDown.Sort((left, right) =>
                {
                    if (!left.CooldownStartedAt().HasValue)
                    {
                        if (!right.CooldownStartedAt().HasValue)
                        {
                            return 0;
                        }

                        return -1;
                    }
                    else
                    {
                        if (!right.CooldownStartedAt().HasValue)
                        {
                            return 1;
                        }

                        DateTime leftTime = left.CooldownStartedAt().Value;
                        return leftTime.CompareTo(right.CooldownStartedAt().Value);
                    }
                });
                ReleaseWithinBudget(coolingDown, ref usedShare);
            }
        }

        private static void ReleaseWithinBudget(IEnumerable<ScheduledEntry> candidates, ref double usedShare)
        {
            foreach (ScheduledEntry entry in candidates)
            {
                // The first check lets one entry through when almost nothing is used, even if its
                // duration alone is 1 or more. For example, with 0.5 leased, candidates 0.3 then
                // 0.4 give 0.8 < 1 (released) and then 1.2 (skipped); with 0 used, a 1.5 entry is
                // released.
                if (Math.Abs(usedShare) < 0.001 || usedShare + entry.Duration() < 1)
                {
                    entry.Release();
                    usedShare = usedShare + entry.Duration();
                }
            }
        }

        private void RemoveEntry(ScheduledEntry entry)
        {
            lock (Context())
            {
                entries.Remove(entry);
            }
        }
    }
}
