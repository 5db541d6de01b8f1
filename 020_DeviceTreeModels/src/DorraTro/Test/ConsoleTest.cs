/*
 * Runs the DorraTro client end to end from a console. It sets process-wide TLS and certificate
 * checks and swaps in a ConsoleLogger. It then repeatedly opens a session, saves the device list
 * to a file and streams events into a log file. Every asynchronous call is blocked on with
 * .Result, so failures arrive wrapped in AggregateException. Both loops run while a local token is
 * not cancelled, so in practice only an escaping exception ends Run.
 */
using DeviceTreeModels;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using Newtonsoft.Json;
using DorraTro.Settings.GeneralSettings;

namespace DorraTro.Test
{
    public class ConsoleTest
    {
        /// <summary>
        /// Runs against fixed server values with an empty password over plain HTTP.
        /// </summary>
        public static void Run()
        {
            RunWithParams("192.168.100.93", 80, "admin", "", false);
        }

        public static void RunWithParams(string serverPath, int port, string userName, string password, bool isSecureConnectionEnabled)
        {
            // The callback accepts a certificate only when validation reported no errors. The
            // ServicePointManager settings are process-wide, and += adds another handler on every
            // call.
            ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            // OR-ing keeps any protocols already enabled and adds TLS 1.0, 1.1 and 1.2.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            // Must run before the GetLogger calls below, because Initialize is never called here.
            DorraTroPlugin.SetLogger(new ConsoleLogger());
            Console.WriteLine("Test Start");

            var tokenSource = new CancellationTokenSource();

            DorraTroGeneralSettings generalSettings = new DorraTroGeneralSettings
            {
                ServerPath = serverPath,
                HttpServerPort = port,
                IsSecureConnectionEnabled = isSecureConnectionEnabled,
                UserName = userName,
                Password = password
            };
            try
            {
                var restClient = new DorraTroClient(generalSettings);

                // Computed once, so every reconnect reuses the same file names. Each new
                // StreamWriter overwrites the events log from the previous pass.
                string timeStampString = DateTime.Now.ToString("yyyy-MM-dd-hh_mm_ss");
                while (!tokenSource.Token.IsCancellationRequested)
                {
                    DorraTroPlugin.GetLogger().LogTimestamped("Connection start");
                    try
                    {
                        using (var outputFile = new StreamWriter($"DorraTro.Events.{timeStampString}.log"))
                        {
                            // The session is disposed at the end of each pass, before the outer
                            // loop reconnects.
                            using (RestClient session = restClient.StartSessionAsync(tokenSource.Token).Result)
                            {
                                DorraTroPlugin.GetLogger().LogTimestamped("Connection session created");

                                DorraTroPlugin.GetLogger().LogTimestamped("Receive and parse devices");
                                TestDeviceParsing(session, timeStampString, tokenSource.Token);

                                DorraTroPlugin.GetLogger().LogTimestamped("Start event receiving");
                                TestEventParsing(session, outputFile, tokenSource.Token);
                            }
                        }
                    }
                    catch (AggregateException e)
                    {
                        // An UnauthorizedException is logged as an expired token, and the outer
                        // loop opens a new session. Any other inner exception is rethrown, reaches
                        // the outer catch and ends the run.
                        foreach (var inner in e.InnerExceptions)
                        {
                            if (inner is UnauthorizedException)
                            {
                                DorraTroPlugin.GetLogger().LogTimestamped("DorraTro. Token expired");
                            }
                            else
                            {
                                throw inner;
                            }
                        }
                    }
                }
                DorraTroPlugin.GetLogger().LogTimestamped("End connection");
            }
            catch (Exception e)
            {
                // Logs any failure that is not a token expiry; after this, Run returns.
                DorraTroPlugin.GetLogger().LogExceptionTimestamped(e, "Error in DorraTroTestApp");
            }
        }

        private static void TestEventParsing(RestClient restClient, StreamWriter outputFile, CancellationToken cancellationToken)
        {
            var eventBuffer = new EventBuffer<EventMessage>(ReadMode.Ascending);

            var streamEventLoader = new EventReader<EventMessage>(new ApiEventSource(new RestEventFeed(restClient)), eventBuffer, ReadMode.Ascending);

            // Pause between polls in milliseconds. Cancellation is checked only after each fetch
            // and sleep.
            int taskDelay = 1000;
            while (!cancellationToken.IsCancellationRequested)
            {
                // Each model is serialized with indentation, logged and written to the events
                // file. The file is flushed at once so output survives an abrupt stop.
                var dataModel = streamEventLoader.GetNextEventsAsModelAsync(cancellationToken).Result;
                string dataJson = JsonConvert.SerializeObject(dataModel, Formatting.Indented);
                DorraTroPlugin.GetLogger().LogTimestamped("Received message: \r\n " + dataJson);
                outputFile.WriteLine(dataJson);
                outputFile.Flush();
                Thread.Sleep(taskDelay);
            }
        }

        private static void TestDeviceParsing(RestClient restClient, string timeStampString, CancellationToken cancellationToken)
        {
            // The raw rooms-with-devices JSON is saved before parsing, so the file is kept even if
            // parsing then fails.
            string json = restClient.GetStringAsync("api/rooms/withDevices?", cancellationToken).Result;
            File.WriteAllText($"DorraTro.devices.{timeStampString}.json", json);

            var deviceLoader = new DeviceDirectory(restClient);
            var devicesParsingResult = deviceLoader.GetArrangement(cancellationToken).Result;

            // First() throws InvalidOperationException if either collection is empty. That
            // exception is not an AggregateException, so it bypasses the token handler and ends
            // Run. Only the first entry's count is printed.
            var devices = devicesParsingResult.Devices.Values.First();
            var groups = devicesParsingResult.DeviceGroups.Values.First();
            Console.WriteLine($"Parsed devices={devices.Count}, devGroups={groups.Count}");
        }
    }
}
