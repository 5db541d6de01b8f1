using System;
using ArchiveKeys;

namespace ArchiveCommon
{
    /// <summary>
    /// A status log of one activity: the same message is written again only after the repeat
    /// interval, so a loop reporting its state does not flood the log.
    /// </summary>
    public class MonitoringLog
    {
        private readonly ActivityLogger logger;
        private readonly int repeatIntervalMs;
        private readonly object sync = new object();
        private string lastKey;
        private int lastTick;

        public MonitoringLog(string name, int repeatIntervalMs, bool startNow)
        {
            logger = LogManager.GetLogger(name);
            this.repeatIntervalMs = repeatIntervalMs;
            if (startNow)
                StartWork();
        }

        public string Status { get; private set; }

        public DateTime? StartedAt { get; private set; }

        public void StartWork()
        {
            StartedAt = DateTime.UtcNow;
            logger.Info("started");
        }

        public void SetStatus(string status, string message, bool force)
        {
            Status = status;
            Post(status + ": " + message, status, force);
        }

        /// <summary>
        /// Writes the message unless the same key was written within the repeat interval.
        /// </summary>
        public void Post(string message, string key, bool force)
        {
            lock (sync)
            {
                int now = Environment.TickCount;
                if (!force && key == lastKey && unchecked(now - lastTick) < repeatIntervalMs)
                    return;
                lastKey = key;
                lastTick = now;
            }
            logger.Info(message);
        }
    }
}
