/*
 * HTTP client for the episode endpoints on the working server chosen from the last successful
 * login. Every public method follows the same path. GetServer picks the server from config,
 * GetHttpRequestSenderWithProxy builds a sender carrying the current session's auth info and any
 * proxy, and GetServerUrls appends the endpoint path to the server's local and external URLs.
 * Requests carry JSON, or raw GraphQL text for the query endpoint. A non-success status returns
 * the default value created at the start of the method, and exceptions raised inside the try block
 * are logged and also end in that default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.ServerWeb.Interfaces.Auth;
using Gardalor.Util.ToStringCustomizing;
using AppServices;
using JsonSerializer = AppServices.JsonSerializer;

namespace Gardalor.GUI.ArchiveEpisodes
{
    public class ArchiveEpisodeLoader
    {
        #region Private Fields

        /// <summary>
        /// Read once in the constructor and used by every GetServer call.
        /// </summary>
        private readonly CommonConfig _commonConfig;
        /// <summary>
        /// Supplies both the session auth info and the last successful login context that server
        /// and protocol selection rely on.
        /// </summary>
        private readonly ArchiveServices _userAuthenticationService;

        #endregion


        #region Constructors

        public ArchiveEpisodeLoader(ICommonConfigReader configReader, ArchiveServices userAuthenticationService)
        {
            _userAuthenticationService = userAuthenticationService;
            _commonConfig = configReader.GetCommonConfig();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Запрос сегментов АЗ с сервера
        /// </summary>
        /// <param name="requestInfo">Информация для фильтрации сегментов</param>
        /// <returns>Сегменты архивных записей</returns>
        public async Task<List<ArchiveEpisode>> GetArchiveEpisodesFromServerAsync(ArchiveEpisodeLoadParameters requestInfo)
        {
            // Starts as an empty list, which is returned unchanged on a non-success status or a
            // caught exception.
            var archiveEpisodes = new List<ArchiveEpisode>();

            // Called outside the try block, so a failure while picking the server reaches the
            // caller instead of being logged.
            var server = GetServer();

            // A new HttpResponseMessage has status OK. If the exception comes before any reply,
            // the log line shows OK rather than a server status.
            var response = new HttpResponseMessage();

            try
            {
                var httpRequestSender = GetHttpRequestSenderWithProxy(server.Id);
                var serverUrls = GetServerUrls(server, "/episodes/search");

                var jsonRequestPayload = new StringContent(JsonSerializer.SerializeObject(requestInfo), Encoding.UTF8, "application/json");

                response = await httpRequestSender.PostRequest(serverUrls, jsonRequestPayload);

                // A non-success status returns the empty list without logging anything.
                if (!response.IsSuccessStatusCode)
                {
                    return archiveEpisodes;
                }

                var jsonResponseBody = await response.Content.ReadAsStringAsync();
                archiveEpisodes = JsonSerializer.DeserializeObject<List<ArchiveEpisode>>(jsonResponseBody);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, $"Error requesting DA fragments from server, Server ID: {server.Id}" + $"(631BA67F-E79E-4CB2-9DEF-BEE9E778C862) {response.StatusCode}");
            }

            return archiveEpisodes;
        }

        /// <summary>
        /// Sends a GET to the path built from episodeId. On a non-success status or a caught
        /// exception it returns a new ArchiveEpisode whose Id is 0, which callers check for.
        /// </summary>
        public async Task<ArchiveEpisode> GetArchiveEpisodeFromServerAsync(long episodeId)
        {
            var archiveEpisode = new ArchiveEpisode();

            var server = GetServer();

            var response = new HttpResponseMessage();

            try
            {
                var strPath = $"/episodes/{episodeId}";

                var httpRequestSender = GetHttpRequestSenderWithProxy(server.Id);
                var serverUrls        = GetServerUrls(server, strPath);
                response = await httpRequestSender.GetRequest(serverUrls);

                if (!response.IsSuccessStatusCode)
                {
                    return archiveEpisode;
                }

                var jsonResponseBody = await response.Content.ReadAsStringAsync();
                archiveEpisode = JsonSerializer.DeserializeObject<ArchiveEpisode>(jsonResponseBody);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, $"Error requesting DA fragments from server, Server ID: {server.Id}" + $"(47252D53-B76D-49E1-B14E-BBF0ADA62A72) {response.StatusCode}");
            }

            return archiveEpisode;
        }

        /// <summary>
        /// Posts the query text unchanged as application/graphql and reads the episodes from the
        /// Data field of the reply.
        /// </summary>
        public async Task<List<ArchiveEpisode>> GetArchiveEpisodesFromServerAsync(string graphqlQuery)
        {
            var archiveEpisodes = new List<ArchiveEpisode>();

            var server = GetServer();

            var response = new HttpResponseMessage();

            try
            {
                var httpRequestSender = GetHttpRequestSenderWithProxy(server.Id);
                var serverUrls = GetServerUrls(server, "/archive-service-graphql");

                var content = new StringContent(graphqlQuery, Encoding.UTF8, "application/graphql");
                response = await httpRequestSender.PostRequest(serverUrls, content);

                if (!response.IsSuccessStatusCode)
                {
                    return archiveEpisodes;
                }

                var jsonResponseBody = await response.Content.ReadAsStringAsync();
                var archiveEpisodeResponse = JsonSerializer.DeserializeObject<GraphqlResponseWrapper<ArchiveEpisodesResponseDto>>(jsonResponseBody);
                // The null-conditional chain returns null, not an empty list, when the reply has
                // no Data or no Episodes.
                archiveEpisodes = archiveEpisodeResponse?.Data?.Episodes;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, $"Error requesting DA fragments from server, Server ID: {server.Id}" + $"(4231F507-C608-4C0E-BCDB-61E7D9933AF2) {response.StatusCode}");
            }

            return archiveEpisodes;
        }

        /// <summary>
        /// Sends a DELETE request with the ids in a JSON body. The status is not inspected and
        /// nothing is returned, so only exceptions leave a trace, in the log.
        /// </summary>
        public async Task DeleteArchiveEpisodesFromServerAsync(ArchiveEpisodesDeletedParameters deletedParameters)
        {
            var response = new HttpResponseMessage();

            var server = GetServer();
            try
            {
                var httpRequestSender = GetHttpRequestSenderWithProxy(server.Id);
                var serverUrls = GetServerUrls(server, "/episodes");

                // Only the Ids list is carried over, by reference, into the request body.
                var deletedDto = new DeleteEpisodesRequestDto
                {
                    Ids = deletedParameters.Ids
                };

                var jsonRequestPayload = new StringContent(JsonSerializer.SerializeObject(deletedDto), Encoding.UTF8, "application/json");
                response = await httpRequestSender.DeleteRequest(serverUrls, jsonRequestPayload);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, $"Error deleting DA fragments from server " + $"(C0F1AB9D-44E9-4E2A-8F07-CCD257B862E2) {response.StatusCode}");
            }
        }

        /// <summary>
        /// On failure the returned status keeps its defaults: zero megabytes and
        /// IsLowFreeStorageSpace false.
        /// </summary>
        public async Task<ArchiveEpisodesStorageStatus> GetStorageStatusFromServerAsync()
        {
            var storageStatus = new ArchiveEpisodesStorageStatus();

            var server = GetServer();

            var response = new HttpResponseMessage();

            try
            {
                var httpRequestSender = GetHttpRequestSenderWithProxy(server.Id);
                var serverUrls        = GetServerUrls(server, "/episodes-storage-status");
                response = await httpRequestSender.GetRequest(serverUrls);

                if (!response.IsSuccessStatusCode)
                {
                    return storageStatus;
                }

                var jsonResponseBody = await response.Content.ReadAsStringAsync();

                storageStatus = JsonSerializer.DeserializeObject<ArchiveEpisodesStorageStatus>(jsonResponseBody);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, $"Error when receiving information about discs from the server " + $"(6D0FAE22-997C-4CF7-BC5B-BAF36786F4D5) {response.StatusCode}");
            }

            return storageStatus;
        }

        /// <summary>
        /// Sends a PUT with the ids as JSON. As with the delete, the status is not checked and only
        /// exceptions are logged.
        /// </summary>
        public async Task AddEpisodesToQueueAsync(ArchiveEpisodesRetryUploadRequestDto episodesToUpdateIds)
        {
            var response = new HttpResponseMessage();
            var server   = GetServer();
            try
            {
                var httpRequestSender = GetHttpRequestSenderWithProxy(server.Id);
                var serverUrls = GetServerUrls(server, "/episodes/retry-upload");

                var jsonRequestPayload = new StringContent(JsonSerializer.SerializeObject(episodesToUpdateIds), Encoding.UTF8, "application/json");
                response = await httpRequestSender.PutRequest(serverUrls, jsonRequestPayload);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, $"Error updating episode status " + $"(2D24F5D8-0D77-4638-9A83-D9373D1D959E) {response.StatusCode}");
            }
        }

        /// <summary>
        /// Posts the episode id and time window and returns the EpisodeFragments list from the
        /// reply. On a non-success status or an exception it returns an empty list.
        /// </summary>
        public async Task<List<ArchiveEpisodeFragment>> GetArchiveEpisodeFragmentsAsync(ArchiveEpisodeFragmentsRequestDto requestInfo)
        {
            var archiveEpisodeFragments = new List<ArchiveEpisodeFragment>();

            var server = GetServer();

            var response = new HttpResponseMessage();

            try
            {
                var httpRequestSender = GetHttpRequestSenderWithProxy(server.Id);
                var serverUrls = GetServerUrls(server, "/episode-fragments/search");

                var jsonRequestPayload = new StringContent(JsonSerializer.SerializeObject(requestInfo), Encoding.UTF8, "application/json");

                response = await httpRequestSender.PostRequest(serverUrls, jsonRequestPayload);

                if (!response.IsSuccessStatusCode)
                {
                    return archiveEpisodeFragments;
                }

                var jsonResponseBody = await response.Content.ReadAsStringAsync();
                var archiveEpisodeFragmentsResponseDto = JsonSerializer.DeserializeObject<ArchiveEpisodeFragmentsResponseDto>(jsonResponseBody);
                archiveEpisodeFragments = archiveEpisodeFragmentsResponseDto.EpisodeFragments;
            }
            catch (Exception ex)
            {
                // Includes the episode id so that a failed search can be matched to its request.
                ErrorLogger.LogError(ex, $"Error when requesting an episode archive fragment ({requestInfo.EpisodeId}), server id: {server.Id}" +
                             $"(B7B24C5D-7CA0-4769-91BD-FC82B8443ACE) {response.StatusCode}");
            }

            return archiveEpisodeFragments;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Builds a new sender for each request, carrying auth info read from the current session
        /// at call time.
        /// </summary>
        private HttpRequestSender GetHttpRequestSenderWithProxy(Guid serverId)
        {
            var authInfo         = _userAuthenticationService.CurrentSession().GetAuthInfo();
            var httpRequestSender = new HttpRequestSender().WithAuthInfo(authInfo);

            // Without proxy use, the sender carries only the auth info.
            if (!ArchiveConnection.IsUsedProxyForConnection())
            {
                return httpRequestSender;
            }

            // The proxy URLs are looked up for the same server the request goes to.
            var proxyServerUrls = ArchiveConnection.GetProxyServerUrls(serverId);
            httpRequestSender.WithProxyInfo(proxyServerUrls);
            return httpRequestSender;
        }

        /// <summary>
        /// The server is found from the user login and the working server index of the last
        /// successful login.
        /// </summary>
        private SecServer GetServer()
        {
            var lastLoginSuccessLoginContext = _userAuthenticationService.GetLastLoginSuccessLoginContext();
            string userName    = lastLoginSuccessLoginContext.UserLogin;
            int    serverIndex = lastLoginSuccessLoginContext.WorkingServerIndex;
            return _commonConfig.GetServer(userName, serverIndex);
        }

        /// <summary>
        /// Example: for the path /episodes and a local URL L, the local address becomes L/episodes.
        /// An empty ExternalUrl stays empty instead of turning into the bare path /episodes.
        /// </summary>
        private ServerUrls GetServerUrls(SecServer server, string resourcePath)
        {
            // The network protocol also comes from the last successful login, so it chooses which
            // pair of server URLs is used.
            var networkProtocol = _userAuthenticationService.GetLastLoginSuccessLoginContext().GetNetworkProtocol();

            var serverUrls  = server.GetServerUrls(networkProtocol);
            var localPath   = serverUrls.LocalUrl + resourcePath;
            var externalUrl = string.IsNullOrEmpty(serverUrls.ExternalUrl)
                ? string.Empty
                : serverUrls.ExternalUrl + resourcePath;

            return new ServerUrls(localPath, externalUrl);
        }

        #endregion
    }
}
