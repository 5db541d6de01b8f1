/*
 * Keeps one CommonConfig taken from an ISingleServerConfigReader and re-reads it when nothing is
 * cached or 15 seconds have passed since the last read. The cache check and the re-read happen
 * under one lock, and every re-read raises ConfigOnServerChanged. The static IsMonitoringActive
 * lets callers decide from a config and a snapshot whether this server should collect data.
 */
using System;
using System.Linq;
using m7PtxAxH3O98Jrwsbct;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using PluginContracts;

// ReSharper disable once CheckNamespace
namespace MonitoringAgent {
    internal class CachedConfigReader : ICommonConfigReader, IConfigChangeNotifier {
        private readonly ISingleServerConfigReader singleServerConfigReader;
        /// <summary>
        /// 15 seconds gives 15000 ms between reads.
        /// </summary>
        private readonly int refreshIntervalMs = (int) TimeSpan.FromSeconds(15).TotalMilliseconds;
        private int lastRefreshTick;
        private CommonConfig cachedConfig;
        private Action configOnServerChangedCritical;
        private Action configOnServerChanged;
        private readonly object syncRoot = new object();
        private readonly bool configExists;

        public CachedConfigReader(ISingleServerConfigReader reader) {
            singleServerConfigReader = reader;
        }

        /// <summary>
        /// Each accessor reads the delegate, builds the combined or reduced copy and stores it only
        /// if the field still holds what was read. If another thread changed it in between, the
        /// loop retries, so concurrent subscribers are not lost.
        /// </summary>
        public event Action ConfigOnServerChangedCritical {
            add {
                Action current, updated;
                do {
                    current = configOnServerChangedCritical;
                    updated = (Action) Delegate.Combine(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref configOnServerChangedCritical, updated, current) != current);
            }
            remove {
                Action current, updated;
                do {
                    current = configOnServerChangedCritical;
                    updated = (Action) Delegate.Remove(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref configOnServerChangedCritical, updated, current) != current);
            }
        }

        public event Action ConfigOnServerChanged {
            add {
                Action current, updated;
                do {
                    current = configOnServerChanged;
                    updated = (Action) Delegate.Combine(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref configOnServerChanged, updated, current) != current);
            }
            remove {
                Action current, updated;
                do {
                    current = configOnServerChanged;
                    updated = (Action) Delegate.Remove(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref configOnServerChanged, updated, current) != current);
            }
        }

        public bool ConfigExists => configExists;

        public CommonConfig GetCommonConfig() {
            lock(syncRoot) {
                // If the reader returns no config, cachedConfig stays null. Every following call
                // then re-reads instead of waiting out the interval.
                if (cachedConfig == null || TickCountHelper.IsElapsed(lastRefreshTick, refreshIntervalMs)) {
                    RefreshConfig();
                }

                return cachedConfig;
            }
        }

        /// <summary>
        /// Returns true only when the config exists, the snapshot does not disable monitoring,
        /// monitoring is enabled, and the Id of the first listed server appears in
        /// ServerForMonitoring.
        /// </summary>
        public static bool IsMonitoringActive(CommonConfig config, MonitoringSnapshot snapshot) {
            if (config == null) return false;
            if (snapshot.IsMonitoringDisabled) return false;
            if (!config.MonitoringInfo.MonitoringIsEnabled) return false;

            var server = config.Servers.First();

            if (server == null) return false;
            if (!config.MonitoringInfo.ServerForMonitoring.Contains(server.Id)) return false;
            return true;
        }

        private void RefreshConfig() {
            SingleServerConfig serverConfig = singleServerConfigReader.TryGetSingleServerConfig();
            cachedConfig = serverConfig?.Config;

            // The time of the read is recorded even when it produced null.
            lastRefreshTick = Environment.TickCount;

            // This fires after every read, whether or not anything changed. It runs on the
            // caller's thread while GetCommonConfig still holds syncRoot.
            configOnServerChanged?.Invoke();
        }
    }
}
