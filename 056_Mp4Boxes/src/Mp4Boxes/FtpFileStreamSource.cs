using Gardalor.RealTimeFrameProviding;
using System.IO;
using System.Net;

namespace Mp4Boxes
{
    /// <summary>
    ///     Загрузчик файлов с камеры по ftp
    /// </summary>
    public class FtpFileStreamSource : IStreamProvider
    {
        /// <summary>
        ///     FTP-запрос к камере
        /// </summary>
        private readonly WebRequest request;

        /// <summary>
        ///     Загрузчик файлов с камеры по ftp
        /// </summary>
        public FtpFileStreamSource(ConnectionParameters connectionParameters, string filePath)
        {
            // Only the part after the last '/' is sent to the server. For "/sd/rec/a.mp4" the name
            // is "a.mp4". A path with no '/' is used whole, because LastIndexOf returns -1.
            var fileName = filePath.Substring(filePath.LastIndexOf('/') + 1);
            // Active mode is set here, so the camera opens the data connection back to this host.
            var settings = new FtpRequestSettings(connectionParameters, fileName, "RETR")
            {
                UsePassive = false
            };
            request = FtpRequestFactory.CreateRequest(settings);
        }

        /// <summary>
        ///     Получить поток байтов
        /// </summary>
        public Stream OpenStream()
        {
            // The response is requested only when the stream is opened. Each call to OpenStream
            // reuses the same request object, which is created in the constructor.
            var webResponse = (FtpWebResponse) request.GetResponse();

            return webResponse.GetResponseStream();
        }
    }
}
