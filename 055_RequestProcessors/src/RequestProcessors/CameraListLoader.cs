/*
 * Gathers the channel lists of several servers into one list for the HTTP API. LoadChannels starts
 * one asynchronous /getcameras request per server, all on a single shared client, and blocks until
 * every request ends. It then flattens the results in server order and renumbers the channels from
 * zero. A server whose request or reply fails gives back a shared empty list, so it does not stop
 * the whole load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.DortevikHttpApi;
using Gardalor.ClientServer.DortevikHttpApi.JsonEntities;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.Util;
using ServerCore;
using Newtonsoft.Json;
using UrlHelper = Gardalor.Util.UrlHelper;

namespace RequestProcessors
{
    class CameraListLoader
    {
        private readonly IEnumerable<SecServer> servers;

        public CameraListLoader(IEnumerable<SecServer> servers)
        {
            this.servers = servers;
        }

        public List<RealTimeChannelWithStatusInfo> LoadChannels()
        {
            var tasks = new List<Task<CamerasList>>();
            var client = new ArchiveServiceClient();
            // The header is added once to the shared client, so every per-server request below
            // carries it.
            client.GetHeaders().Add("IsProxyDortevikRequest", "true");
            foreach (var server in servers)
            {
                var fetchTask = FetchCamerasAsync(server.GetServerUrls(NetworkProtocol.Http), client);
                tasks.Add(fetchTask);
            }
            var taskArray = tasks.ToArray();
            // Blocks the calling thread; FetchCamerasAsync catches failures of the request and of
            // parsing, so an unreachable server or a bad reply does not make WaitAll throw.
            Task.WaitAll(taskArray);
            var channels = tasks
                .SelectMany(task => task.Result.Cameras)
                .ToList();
            // Numbers follow the flattened order, whatever numbers the servers reported: two
            // cameras from the first server and three from the second become 0, 1 and 2, 3, 4.
            RenumberChannels(channels);
            return channels;
        }

        /// <summary>
        /// One shared instance is returned for every failed or empty server; the code here only
        /// reads its Cameras list.
        /// </summary>
        private static readonly CamerasList EmptyCamerasList = new CamerasList
                                                              {
                                                                  Cameras = new List<RealTimeChannelWithStatusInfo>()
                                                              };

        private static async Task<CamerasList> FetchCamerasAsync(ServerUrls serverUrls, ArchiveServiceClient client)
        {
            var lc = UrlHelper.CombineUrl(serverUrls.LocalUrl, "/getcameras");
            var el = UrlHelper.CombineUrl(serverUrls.ExternalUrl, "/getcameras");
            // Both the local and the external form of the /getcameras address go to the request
            // helper.
            var urls = new ServerUrls(lc, el);

            try
            {
                var content = await CredentialHelper.GetStringAsync(client, urls, System.Threading.CancellationToken.None);
                // A null result from deserialization, as for a JSON null body, falls back to the
                // empty list.
                return JsonConvert.DeserializeObject<CamerasList>(content) ?? EmptyCamerasList;
            }
            catch (Exception e)
            {
                LoggerFactory
                    .LogError(e, $"Cannot parse channels states from server \n{serverUrls}");
                return EmptyCamerasList;
            }
        }

        private static void RenumberChannels(IEnumerable<RealTimeChannelWithStatusInfo> channels)
        {
            var number = 0;
            foreach (var channel in channels)
            {
                channel.ChannelNumber = number;
                number++;
            }
        }
    }
}
