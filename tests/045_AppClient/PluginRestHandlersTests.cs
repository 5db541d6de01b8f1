using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using App.Client.PluginLoading;
using Xunit;

namespace Tests.PluginRest
{
    public class PluginRestHandlersTests
    {
        /// <summary>One request through the /api processor of the plug-ins' REST handlers, as the network server hands it.</summary>
        private static string Ask(PluginRestHandlers processor, string method, string path, string body = "")
        {
            var output = new MemoryStream();
            processor.ProcessHttpRequest(method, new Uri("http://127.0.0.1" + path), new System.Collections.Specialized.NameValueCollection(),
                new MemoryStream(Encoding.UTF8.GetBytes(body)), new IPEndPoint(IPAddress.Loopback, 1), new IPEndPoint(IPAddress.Loopback, 2),
                output, null, new Gardalor.Config.User { Name = "operator" });
            return Encoding.UTF8.GetString(output.ToArray());
        }

        /// <summary>
        /// The three plug-ins' handlers (064 queues, 017 faces, 006 cars) each answer their own paths with JSON by
        /// their verbs; a verb a resource does not offer and a path none takes are refused.
        /// </summary>
        [Fact]
        public void EachPluginsHandlerAnswersItsPathsAndTheOthersAreRefused()
        {
            var registry = Tests.PluginLoading.PluginFolder.Load(null, "064_QueueDetection", "005_QueueCounter", "017_FaceStorage", "006_PlateDatabase");
            Assert.Equal(3, registry.RequestHandlers.Count());
            var processor = new PluginRestHandlers(registry, null);

            var queues = Ask(processor, "GET", "/api/queues");
            Assert.StartsWith("HTTP/1.1 200", queues);
            Assert.Contains("\"queue_channels\": []", queues);
            Assert.StartsWith("HTTP/1.1 404", Ask(processor, "POST", "/api/queues", "{}"));

            // 017 and 006 reach their module services, which answer that the server has given them no session yet.
            foreach (var path in new[] { "/api/faces", "/api/faces-groups", "/api/faceconfig", "/api/cars", "/api/carconfig" })
                Assert.Contains("Settings not initialized yet", Ask(processor, "GET", path));
            Assert.Contains("Method is not supported by the resource", Ask(processor, "PUT", "/api/faceconfig", "{}"));
            Assert.StartsWith("HTTP/1.1 404", Ask(processor, "DELETE", "/api/carconfig"));
            Assert.StartsWith("HTTP/1.1 404", Ask(processor, "GET", "/api/unknown"));
        }

        /// <summary>
        /// The running server with 064 and 005 in Plugins (and 065, which 064 uses): the queues handler is registered, and GET /api/queues
        /// is served behind the sign-in and the licence check of the server's /api route (no key here).
        /// </summary>
        [Fact]
        public void TheRunningServerServesThePluginsApiPathsBehindSignInAndLicence()
        {
            const string users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users), instance: 62,
                prepareApp: Tests.NetworkServer.RunningServer.WithPlugins(new[] { "064_QueueDetection.dll", "005_QueueCounter.dll", "065_NeuralInference.dll" })))
            {
                Assert.True(server.WaitForLog("1 REST handlers", 60), server.Log);
                Assert.Contains("Incorrect login or password", server.Http("/api/queues?login=operator&password=wrong"));
                Assert.Contains("License error", server.Http("/api/queues?login=operator&password=secret"));
            }
        }
    }
}
