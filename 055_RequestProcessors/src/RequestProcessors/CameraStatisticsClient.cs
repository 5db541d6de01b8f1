/*
 * Fetches per-camera stream statistics by posting the camera ids as JSON to the local server's
 * /streamsstatistics URL with the caller's credentials. The reply is then deserialized into a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Dto;
using ServerCore;

namespace RequestProcessors
{
    internal class CameraStatisticsClient : ICameraStatisticsProvider,
        Logging.IAnalyticsLifecycle
    {
        private readonly ApiClientFactory _apiClientFactory;

        public CameraStatisticsClient(ApiClientFactory apiClientFactory)
        {
            _apiClientFactory = apiClientFactory;
        }

        public async Task<List<CameraStatisticsDto>> GetCameraStatisticsAsync(IEnumerable<Guid> cameraIds, AuthInfo authInfo)
        {
            // The base URL is resolved for the loopback address, so the request goes to the server
            // on this machine.
            string p = IPAddress.Loopback.ToString();
            string r = _apiClientFactory.GetAddressResolver().GetServerBaseUrl(p) + "/streamsstatistics";
            StringContent s = new StringContent(JsonHelper.Serialize(new MultiServerStreamsStatisticsRequest(cameraIds)), Encoding.UTF8, "application/json");
            var x = new ArchiveServiceClient();
            CredentialHelper.SetCredentials(x, authInfo);
            var t = await x.PostJsonAsync(r, s);
            var v = await t.Content.ReadAsStringAsync();

            CamerasStreamsStatisticsResponse f = JsonHelper.Deserialize<CamerasStreamsStatisticsResponse>(v);
            // A body that deserializes to null yields null rather than an empty list, so callers
            // must handle both.
            if (f == null)
                return null;

            return f.CamerasStatistics;
        }
    }
}
