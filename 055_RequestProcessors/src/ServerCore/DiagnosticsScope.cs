using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Concurrent;

namespace ServerCore
{
    /// <summary>
    /// Anti-flood for sign-in attempts per session key: after MaxAttempts failures within the window the
    /// key is banned until the window passes.
    /// </summary>
    public class DiagnosticsScope
    {
        public const int MaxAttempts = 5;
        public static readonly TimeSpan Window = TimeSpan.FromMinutes(1);

        private readonly ConcurrentDictionary<string, Tuple<DateTime, int>> attempts = new ConcurrentDictionary<string, Tuple<DateTime, int>>();

        public void DetectAuthorizationTry(string key, string reason)
        {
            var now = DateTime.UtcNow;
            attempts.AddOrUpdate(key, k => Tuple.Create(now, 1),
                (k, old) => now - old.Item1 < Window ? Tuple.Create(old.Item1, old.Item2 + 1) : Tuple.Create(now, 1));
            LoggerFactory.GetLogger("AntiFlood").Warn(key + ": " + reason);
        }

        public bool IsBanned(string key)
        {
            return attempts.TryGetValue(key, out var a) && DateTime.UtcNow - a.Item1 < Window && a.Item2 >= MaxAttempts;
        }
    }
}
