/*
 * Fetches server monitoring data and stores it in the shared MonitoringState. The constructor
 * gives DoWorkFunc and a 2000 ms interval to a PeriodicTaskRunner, which Start sets running. Each
 * call of DoWorkFunc starts a long-running task that calls FetchServerInfo and reports any
 * exception instead of letting it escape. FetchServerInfo reads the config and an options
 * snapshot, then downloads a base64 string from the first configured server. It gunzips that
 * string to JSON and deserializes it into the state.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Gardalor.Config;
using Gardalor.Monitoring;
using m7PtxAxH3O98Jrwsbct;

namespace MonitoringAgent
{
    internal class ServerInfoPoller
    {
        private readonly int _intervalMs = 2000;
        private readonly ICommonConfigReader _iccr;
        private readonly MonitoringState _StatsHolder;
        private readonly IMonitoringOptions _computerInfoMeasurer;
        private readonly PeriodicTaskRunner _longRunner;

        public ServerInfoPoller(MonitoringState statsHolder, ICommonConfigReader iccr,
            IMonitoringOptions computerInfoMeasurer)
        {
            _longRunner = new PeriodicTaskRunner(DoWorkFunc, _intervalMs);
            _computerInfoMeasurer = computerInfoMeasurer;
            _iccr = iccr;
            _StatsHolder = statsHolder;
        }

        public void Start()
        {
            _longRunner.StartLoop();
        }

        private Task DoWorkFunc()
        {
            // LongRunning asks the scheduler for a dedicated thread, so the blocking download does
            // not hold a thread-pool thread.
            var task = new Task(DoWorkInternal, TaskCreationOptions.LongRunning);
            task.Start();
            return task;
        }

        // This function is executed in different thread
        public void FetchServerInfo()
        {
            var config = _iccr.GetCommonConfig();
            var swg = _computerInfoMeasurer.GetSnapshot();
            // When monitoring is inactive, the method returns without touching the state, so the
            // last stored server info stays in place.
            if (!CachedConfigReader.IsMonitoringActive(config, swg))
                return;

            // Only the first configured server is polled, and with an empty list the state is left
            // unchanged.
            var server = config.Servers.FirstOrDefault();
            if (server == null)
                return;

            var serverUrl = ServerUrlBuilder.PreparePort(server.Port);
            using (var webc = new WebClient())
            {
                string info = string.Empty;
                try
                {
                    info = webc.DownloadString(serverUrl + "/serverinfo");
                }
                catch (WebException e)
                {
                    // Only a WebException is caught here, and info stays empty, so the check below
                    // clears the stored server info.
                    ErrorReporter.Report(e, "Unforeseen error when receiving server data.");
                }

                if (string.IsNullOrEmpty(info))
                {
                    _StatsHolder.SetServerInfo(null);
                    return;
                }

                string js;
                // Invalid base64 or gzip data throws here and is reported by DoWorkInternal, and
                // in that case the previously stored info is kept.
                var bytes = Convert.FromBase64String(info);
                using (var stream = new MemoryStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                    // The stream is rewound so the GZipStream decompresses from the start of the
                    // bytes just written.
                    stream.Position = 0;
                    using (var zz = new GZipStream(stream, CompressionMode.Decompress))
                    using (var reader = new StreamReader(zz))
                        js = reader.ReadToEnd();
                }

                ServerMonitoringInfo serverInfo = JsonDeserializer.Deserialize<ServerMonitoringInfo>(js);

                _StatsHolder.SetServerInfo(serverInfo);
            }
        }

        /// <summary>
        /// Every exception is caught here, so a failed fetch never faults the task handed back to
        /// the runner.
        /// </summary>
        private void DoWorkInternal()
        {
            try
            {
                FetchServerInfo();
            }
            catch (Exception e)
            {
                ErrorReporter.Report(e, "Error when receiving information from the server.");
            }
        }
    }
}
