/*
 * Turns an FtpRequestSettings object into a configured FtpWebRequest by copying the URL,
 * credentials, method, transfer flags and both timeouts. The caller then calls GetResponse, as
 * FtpFileClient does, and nothing is sent before that call.
 */
using System.Net;

namespace Mp4Boxes
{
    /// <summary>
    /// Создание Ftp-запросов по параметрам подключения
    /// </summary>
    public class FtpRequestFactory
    {
        /// <summary>
        /// Возвращает параметры подключения в виде
        /// Ftp-запроса
        /// </summary>
        /// <returns></returns>
        public static FtpWebRequest CreateRequest(FtpRequestSettings settings)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(settings.GetUrl());

            request.Credentials = settings.GetCredentials();
            request.Method = settings.GetMethod();
            request.UseBinary = settings.UseBinary;
            request.EnableSsl = settings.EnableSSL;
            request.UsePassive = settings.UsePassive;
            request.KeepAlive = settings.KeepAlive;
            request.Timeout = settings.GetTimeout();
            request.ReadWriteTimeout = settings.GetReadWriteTimeout();

            return request;
        }
    }
}
