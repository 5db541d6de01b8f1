/*
 * Console harness that runs the connector outside the plugin host. It widens the TLS options,
 * installs ConsoleLogger and opens a WebSocket session from the given settings. It then saves the
 * device and door lists, fetched over REST, to JSON files. After that it logs every incoming
 * message and appends it to a timestamped log file. The loop ends at the first null or empty
 * message, after which the session and the file are disposed. Any exception is logged rather than
 * thrown. Every asynchronous call is awaited with .Result, so the calling thread blocks for the
 * whole run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using Torvinix.Biostar2.Settings;
using BioStar.Rest.Models;

namespace Torvinix.Biostar2
{
    public class ConsoleTest
    {
        public static void Run()
        {
            // Uses fixed connection values, with the secure connection turned on.
            RunWithParams("192.168.100.140", 444, "user", "<password>", true);
        }

        public static void RunWithParams(string serverPath, int port, string userName, string password, bool isSecureConnectionEnabled)
        {
            //Only needed in test code::

            ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            // The |= operator adds TLS 1.0, 1.1 and 1.2 to the protocols already enabled rather
            // than replacing them. ServicePointManager settings apply to the whole process.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            // Must run before anything calls GetLogger, including the catch below, which would
            // otherwise get null.
            BiostarPlugin.SetLogger(new ConsoleLogger());

            Console.WriteLine("Test Start");
            var settings = new BiostarGeneralSettings()
            {
                ServerPath = serverPath,
                HttpServerPort = port,
                IsSecureConnectionEnabled = isSecureConnectionEnabled,
                UserName = userName,
                Password = password
            };

            try
            {
                var biostarGo2Connector = new BiostarWebSocketClient(settings);
                // The same stamp names the message log and the four JSON dumps, so all files from
                // one run can be matched.
                var timeStampString = DateTime.UtcNow.ToString(@"yyyy-MM-dd-hh_mm_ss");
                // The writer is opened before the session and disposed after it. If connecting
                // throws, the writer is still closed.
                using (var fileStream =
                    new StreamWriter($"Biostar2.Messages.{timeStampString}.log"))
                using (var client = biostarGo2Connector.ConnectWithRetryAsync(new CancellationToken()).Result)
                {
                    TestDeviceParsing(settings, client, timeStampString);

                    BiostarPlugin.GetLogger().LogTimestamped("Received and parsed devices. Starting event loop.");

                    while (true)
                    {
                        var jsonMessage = client.ReceiveAsync(new CancellationToken()).Result;
                        BiostarPlugin.GetLogger().LogTimestamped("Received message: \r\n " + jsonMessage);

                        // The message is written before the empty check, so the final empty read
                        // also adds a blank line. Flushing after each write keeps the file current
                        // if the process is stopped.
                        fileStream.WriteLine(jsonMessage);
                        fileStream.Flush();

                        if (string.IsNullOrEmpty(jsonMessage))
                            break;
                        // The result is not checked; the call only runs each message through
                        // EventParser.
                        EventParser.TryParseEvent(jsonMessage, out EventBase jssEvent);
                    }
                }
                BiostarPlugin.GetLogger().LogTimestamped("Closed bs Session");
            }
            catch (Exception exp)
            {
                BiostarPlugin.GetLogger().LogExceptionTimestamped(exp, "Error in BiostarTestApp");
            }
        }

        /// <summary>
        /// The REST client is built with the WebSocket session's key, so the session must already
        /// be open. Each list is fetched twice: first as raw JSON saved to disk, then again through
        /// AccessClient, whose parsed counts are printed.
        /// </summary>
        private static void TestDeviceParsing(BiostarGeneralSettings biostarSettings, WebSocketSession client, string timeStampString)
        {
            var http = new RestClient(biostarSettings.BaseHttpUrl, client.SessionKey);
            var deviceListJson = http.LookupAsync("/api/devices").Result;
            File.WriteAllText($"Biostar2.devices.{timeStampString}.json", deviceListJson);
            var deviceGroupListJson = http.LookupAsync("/api/device_groups").Result;
            File.WriteAllText($"Biostar2.device_groups.{timeStampString}.json", deviceGroupListJson);
            var doorListJson = http.LookupAsync("/api/doors").Result;
            File.WriteAllText($"Biostar2.doors.{timeStampString}.json", doorListJson);
            var doorGroupListJson = http.LookupAsync("/api/door_groups").Result;
            File.WriteAllText($"Biostar2.door_groups.{timeStampString}.json", doorGroupListJson);

            var biostarTempClient = new AccessClient(http);
            List<IGroupIdProvider> normalDevList = biostarTempClient.GetDevicesAsync().Result;
            List<IGroupKeyProvider> normalDevGroupList = biostarTempClient.GetDeviceGroupsAsync().Result;
            List<IGroupIdProvider> normalDoorList = biostarTempClient.GetDoorsAsync().Result;
            List<IGroupKeyProvider> normalDoorGroupList = biostarTempClient.GetDoorGroupsAsync().Result;
            Console.WriteLine($"Parsed devices={normalDevList.Count}, devGroups={normalDevGroupList.Count}, doors={normalDoorList.Count}, doorGroups={normalDoorGroupList.Count}");
        }
    }
}
