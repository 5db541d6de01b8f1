/*
 * Pushes this workstation's monitoring data to a server on a timer. Start runs a
 * PeriodicTaskRunner loop, and each tick runs SendAsync, which rereads the common config, skips
 * the push when monitoring is inactive, adopts a changed interval and chooses proxy or direct
 * URLs. SendToServer tries the local URL first and falls back to the external one, marking the
 * local URL unavailable in the shared IReportRegistry. PostData sends an authenticated,
 * gzip-compressed JSON body.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Util;
using SylaFen.Json;
using Newtonsoft.Json;
using System.Linq;
using System.Net;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO.Compression;
using System.Runtime.ExceptionServices;
using Gardalor.Network;
using Gardalor.Network.Http;
using m7PtxAxH3O98Jrwsbct;

namespace MonitoringAgent
{
    class MonitoringPublisher
    {
        private const int MIN_CONFIG_INTERVAL = 2000;

        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IMonitoringOptions _monitoringOptions;
        private readonly IReportRegistry _onlineChecker;
        private readonly PeriodicTaskRunner _periodicSender;
        private readonly MonitoringState _workstationInfoProvider;

        private int _monitoringPushIntervalMs;

        public MonitoringPublisher(MonitoringState workstationInfoProvider, ICommonConfigReader commonConfigReader, IMonitoringOptions monitoringOptions, IReportRegistry onlineChecker)
        {
            _workstationInfoProvider = workstationInfoProvider;
            _commonConfigReader = commonConfigReader;
            _monitoringOptions = monitoringOptions;
            _onlineChecker = onlineChecker;

            var commonConfig = _commonConfigReader.GetCommonConfig();
            // Clamped here and again whenever the configured value changes, so the runner never
            // waits less than MIN_CONFIG_INTERVAL; with no settings readable yet it starts at the minimum.
            _monitoringPushIntervalMs = Math.Max(commonConfig?.MonitoringInfo.MonitoringPushIntervalMs ?? 0, MIN_CONFIG_INTERVAL);

            _periodicSender = new PeriodicTaskRunner(StartSending, _monitoringPushIntervalMs);
        }

        #region - methods -

        public void Start()
        {
            _periodicSender.StartLoop();
        }

        #region - private -

        /// <summary>
        /// The returned task completes when SendWithErrorHandling, an async void method, reaches
        /// its first incomplete await, not when the post finishes. The runner's delay therefore
        /// starts while the send may still be running.
        /// </summary>
        private Task StartSending()
        {
            var action = new Task(SendWithErrorHandling, TaskCreationOptions.LongRunning);
            action.Start();
            return action;
        }

        private async Task SendAsync()
        {
            var commonConfig = _commonConfigReader.GetCommonConfig();
            var mic = commonConfig?.MonitoringInfo;

            var snapshot = _monitoringOptions.GetSnapshot();
            // Returning here sends nothing on this tick, but the loop keeps going, so sending
            // resumes once monitoring is active again.
            if (!CachedConfigReader.IsMonitoringActive(commonConfig, snapshot))
            {
                return;
            }

            // A configured value below the minimum is raised, so 500 becomes 2000 and 5000 stays
            // 5000. Because 500 still differs from 2000, this block reruns on each tick with the
            // same result. The new period applies from the runner's next delay.
            if (mic.MonitoringPushIntervalMs != _monitoringPushIntervalMs)
            {
                _monitoringPushIntervalMs = Math.Max(mic.MonitoringPushIntervalMs, MIN_CONFIG_INTERVAL);
                _periodicSender.SetIntervalMs(_monitoringPushIntervalMs);
            }

            var serverUrls = mic.ProxySettings.IsProxyServerEnabled
                ? mic.ProxySettings.ProxyServerUrls
                : new ServerUrls(mic.MonitoringUrl);

            // While the registry reports the local URL unavailable, the local attempt is skipped
            // and the data goes straight to the external URL.
            var localNotAvailable = _onlineChecker.IsNetworkNotAvailable(serverUrls.LocalUrl);

            try
            {
                if (localNotAvailable)
                {
                    await PostData(serverUrls.ExternalUrl, commonConfig);
                }
                else
                {
                    await SendToServer(serverUrls, commonConfig);
                }
            }
            catch (Exception ex)
            {
                // Failures of either post are reported and swallowed here, and the next tick tries
                // again.
                ErrorReporter.Report(ex, $"Error sending monitoring data on {serverUrls}.");
            }
        }

        private async Task SendToServer(ServerUrls serverUrls, CommonConfig commonConfig)
        {
            try
            {
                await PostData(serverUrls.LocalUrl, commonConfig);
            }
            catch (Exception ex) when (ex is WebException || ex is HttpRequestException)
            {
                if (string.IsNullOrEmpty(serverUrls.ExternalUrl))
                {
                    // With no external URL to fall back to, the original exception is rethrown
                    // with its stack trace kept, and SendAsync reports it.
                    ExceptionDispatchInfo.Capture(ex).Throw();
                }

                // This is recorded before the external attempt, so the local URL stays marked even
                // if the external post also fails.
                _onlineChecker.SetNetworkIsNotAvailable(serverUrls.LocalUrl);

                await PostData(serverUrls.ExternalUrl, commonConfig);
            }
        }

        private async Task PostData(string url, CommonConfig commonConfig)
        {
            // The first configured server supplies the id, name and ip:port placed in the
            // workstation info. First throws if Servers is empty.
            var secServer = commonConfig.Servers.First();
            var serviceAddress = $"{secServer.Ip}:{secServer.Port}";
            var domain = commonConfig.MonitoringInfo.MonitoringUserName;
            var password = commonConfig.MonitoringInfo.MonitoringPass;
            // The password is sent as the lowercase hex SHA-1 of its UTF-8 bytes: the 20-byte hash
            // becomes a 40-character string, two characters per byte.
            using (var hash = new SHA1Managed())
            {
                var sourcePassword = System.Text.Encoding.UTF8.GetBytes(password);
                var targetPasswordHash = hash.ComputeHash(sourcePassword);
                password = string.Join("", targetPasswordHash.Select(b => b.ToString("x2")).ToArray());
            }
            var workstationInfo = _workstationInfoProvider.BuildWorkstationInfo(secServer.Id, secServer.Name, serviceAddress);

            var serializedData = new SerializedDataWithAuth<WorkstationInfo>(domain, password, workstationInfo);
            var host = UrlHelper.GetHostFromUrl(url);
            var port = UrlHelper.GetPortFromUrl(url, 8889);
            var protocol = UrlHelper.GetNetworkProtocolFromUrl(url);

            var targetUri = ServerUrlBuilder.CombineUri(host, port, protocol);
            if (DebugSettings.IsDebugging())
            {
                Console.WriteLine($"{DateTime.Now}    __  send data at: {targetUri}");
            }

            var monitoringData = JsonConvert.SerializeObject(serializedData);
            using (var handler = new HttpClientHandler())
            {
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                using (var httpClient = new HttpClient(handler, false))
                {
                    var data = System.Text.Encoding.UTF8.GetBytes(monitoringData);
                    using (var stream = new MemoryStream())
                    {
                        // leaveOpen is true so the MemoryStream survives disposing the GZipStream.
                        // That disposal writes the final compressed block, so it must finish
                        // before the stream is rewound and sent.
                        using (var zipStream = new GZipStream(stream, CompressionMode.Compress, true))
                        {
                            zipStream.Write(data, 0, data.Length);
                        }

                        // The stream is rewound so StreamContent reads the compressed bytes from
                        // the start instead of from the end of the written data.
                        stream.Position = 0;

                        var content = new StreamContent(stream);
                        content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                        content.Headers.ContentEncoding.Add(HttpHeaderFactory.ConvertEnumToString(ContentEncoding.Gzip));
                        var accessStr = GetAccessString(targetUri, commonConfig);

                        await httpClient.PostAsync(accessStr, content).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Proxy servers take the bare page name and direct servers take it under api/. For
        /// example, with the proxy enabled SaveMonitoringInfo is appended to the target URI;
        /// otherwise api/SaveMonitoringInfo is.
        /// </summary>
        private static string GetAccessString(string url, CommonConfig commonConfig)
        {
            var pageName = commonConfig.MonitoringInfo.ProxySettings.IsProxyServerEnabled
                ? "SaveMonitoringInfo"
                : "api/SaveMonitoringInfo";

            return UrlHelper.CombineUrl(url, pageName);
        }

        /// <summary>
        /// Catches whatever SendAsync lets escape, such as errors from reading the config or
        /// options before its own try block. It is the outermost handler for a push.
        /// </summary>
        private async void SendWithErrorHandling()
        {
            try
            {
                await SendAsync();
            }
            catch (Exception ex)
            {
                ErrorReporter.Report(ex, "Error when sending data to monitoring.");
            }
        }

        #endregion

        #endregion
    }
}
