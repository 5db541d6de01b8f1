/*
 * Fetches queue data over HTTP. GetQueues checks its arguments, authorizes a new
 * AuthorizedHttpClient with the caller's AuthInfo, and sends a GET to api/queues under the base
 * address given at construction. It then passes the response to ExtractResult. ExtractResult turns
 * any status into a PayloadWrapper instead of throwing. For a 200 it deserializes the body as the
 * payload; for any other status it asks ExtractErrorString for a readable message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Util;
using MessengerBotCommon;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes.Queues;
using Newtonsoft.Json;

namespace SmartAssistantHandlers
{
    /// <summary>
    /// Этот класс предоставляет HTTP-клиент API-интерфейса очередей.
    /// </summary>
    internal class HttpQueueClient : IQueueApi
    {
        #region Закрытые поля

        /// <summary>
        /// Представляет базовый адрес API-интерфейса очередей.
        /// </summary>
        private readonly string _baseUrl;
        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HttpQueueClient"/>.
        /// </summary>
        /// <param name="baseUrl">Представляет базовый адрес API-интерфейса очередей.</param>
        public HttpQueueClient(string baseUrl)
        {
            // Stored as given; GetQueues joins it with the relative path through
            // UrlHelper.CombineUrl.
            _baseUrl = baseUrl;
        }
        #endregion

        #region Открытые методы

        /// <inheritdoc/>
        public async Task<PayloadWrapper<QueueChannelsData>> GetQueues(AuthInfo authInfo, GetQueuesRequestParameters getQueuesRequestParameters)
        {
            if (authInfo is null) throw new ArgumentNullException(nameof(authInfo));
            if (getQueuesRequestParameters is null) throw new ArgumentNullException(nameof(getQueuesRequestParameters));
            // A new client is created and authorized on every call, so each request carries the
            // credentials of the AuthInfo passed in that call.
            var client = new AuthorizedHttpClient();
            HttpRequestSender.Authorize(client, authInfo);
            const string relativeUrl = "api/queues";
            var url = UrlHelper.CombineUrl(_baseUrl, relativeUrl);
            var response = await client.SendGetAsync(url);
            return await ExtractResult<QueueChannelsData>(response);
        }
        #endregion

        #region Закрытые методы

        /// <summary>
        /// Извлекает данные из JSON объекта.
        /// </summary>
        /// <typeparam name="TResult">Тип возвращаемого значения.</typeparam>
        /// <param name="response">Объект JSON, содержащий результат операции.</param>
        /// <returns>Возвращаемое объект с данными.</returns>
        private async Task<PayloadWrapper<TResult>> ExtractResult<TResult>(HttpResponseMessage response)
        {
            var content = (await response.Content.ReadAsByteArrayAsync());
            // The body is read as raw bytes and decoded explicitly as UTF-8, whatever charset the
            // response headers declare.
            var resultString = Encoding.UTF8.GetString(content);
            var result = new PayloadWrapper<TResult>();
            result.Code = response.StatusCode;
            // Starts empty so a 200 result carries no message; Payload is assigned only on the 200
            // branch and otherwise keeps its default.
            result.ErrorMessage = string.Empty;
            if (result.Code == HttpStatusCode.OK)
            {
                result.Payload = JsonConvert.DeserializeObject<TResult>(resultString);
                return result;
            }
            // For example, a 404 whose body is the plain text not found gives Code 404 and
            // ErrorMessage ERROR: not found.
            result.ErrorMessage = ExtractErrorString(resultString);
            return result;
        }

        /// <summary>
        /// Извлекает описание ошибки.
        /// </summary>
        /// <param name="content">Результат операции.</param>
        /// <returns>Описание ошибки.</returns>
        private string ExtractErrorString(string content)
        {
            RestErrorDescription errorDescription;
            try
            {
                errorDescription = JsonConvert.DeserializeObject<RestErrorDescription>(content);
            }
            catch (JsonException)
            {
                // Only JSON parsing errors are caught; a body that is not valid JSON falls through
                // to the raw-text message below.
                errorDescription = null;
            }
            if (errorDescription is null)
            {
                // Reached both when parsing failed and when the body deserializes to null; for
                // example, the literal body null gives ERROR: null.
                return $"ERROR: {content}";
            }
            return errorDescription.ErrorMessage;
        }
        #endregion
    }
}
