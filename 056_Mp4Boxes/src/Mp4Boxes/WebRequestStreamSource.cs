using Gardalor.RealTimeFrameProviding;
using System.IO;
using System.Net;

namespace Mp4Boxes
{
    /// <summary>
    ///     Загрузчик файлов с камеры по http
    /// </summary>
    public class WebRequestStreamSource : IStreamProvider
    {
        /// <summary>
        ///     HTTP-запрос к камере
        /// </summary>
        private readonly WebRequest request;

        /// <summary>
        ///     Полная длина файла
        /// </summary>
        public long ContentLength
        {
            // Each read of this property calls GetResponse on the request, so it can reach the
            // network.
            get { return request.GetResponse().ContentLength; }
        }

        /// <summary>
        ///     Загрузчик файлов с камеры по http
        /// </summary>
        public WebRequestStreamSource(ConnectionParameters connectionParameters, string path)
        {
            var options = new CgiRequestOptions(connectionParameters, path);
            request = HttpRequestFactory.CreateGetRequest(options);
        }

        /// <summary>
        ///     Загрузчик файлов с камеры по http
        /// </summary>
        public WebRequestStreamSource(CgiRequestOptions options)
        {
            request = HttpRequestFactory.CreateGetRequest(options);
        }

        /// <summary>
        ///     Получить поток байтов
        /// </summary>
        public Stream OpenStream()
        {
            // Reading ContentLength first and then calling this method uses the same request
            // object both times.
            return request.GetResponse().GetResponseStream();
        }
    }
}
