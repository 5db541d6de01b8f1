using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ServerCore
{
    /// <summary>
    /// Counts failed sign-ins per client address; from the third failure within a minute each
    /// further failure is answered after a growing pause (at most 5 s).
    /// </summary>
    public static class AntiFlood
    {
        private static readonly ConcurrentDictionary<string, Tuple<DateTime, int>> failures =
            new ConcurrentDictionary<string, Tuple<DateTime, int>>();

        public static int FailuresOf(string address)
        {
            return address != null && failures.TryGetValue(address, out var f) && DateTime.UtcNow - f.Item1 < TimeSpan.FromMinutes(1) ? f.Item2 : 0;
        }

        public static void Register(string address)
        {
            if (address == null)
                return;
            var now = DateTime.UtcNow;
            var entry = failures.AddOrUpdate(address, a => Tuple.Create(now, 1),
                (a, old) => now - old.Item1 < TimeSpan.FromMinutes(1) ? Tuple.Create(now, old.Item2 + 1) : Tuple.Create(now, 1));
            if (entry.Item2 >= 3)
                Thread.Sleep(Math.Min(5000, (entry.Item2 - 2) * 1000));
        }
    }
}
