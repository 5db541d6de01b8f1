using System.Threading;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.CloudIntegration;
using Contracts;

namespace PeerConnectionManagement
{
    /// <summary>
    /// Sends HTTP requests to the cloud; the optional DTO is sent as the request body.
    /// </summary>
    public interface ICloudApiClient : IBackgroundWorker
    {
        /// <summary>
        /// Отправка Http запроса на облачный сервер
        /// </summary>
        Task<CloudResponse> SendRequest(CloudAccountCredentials credentials, string url,
                                        HttpRequestMethod method, CancellationToken cancellationToken, object dtoForSerialize = null);

        /// <summary>
        /// Отправка Http запроса на облачный сервер с указанием типа ответа.
        /// </summary>
        /// <typeparam name="TContent">Тип ответа</typeparam>
        Task<CloudResponse<TContent>> SendRequest<TContent>(CloudAccountCredentials credentials,
                                                            string url,
                                                            HttpRequestMethod method, CancellationToken cancellationToken, object dtoForSerialize = null);

        /// <summary>
        /// Отправка Http запроса на сервер
        /// </summary>
        /// <typeparam name="TContent">Тип ответа</typeparam>
        Task<CloudResponse<TContent>> SendRequest<TContent>(string url, HttpRequestMethod method,
                                                            CancellationToken cancellationToken, object dtoForSerialize = null);

    }
}
