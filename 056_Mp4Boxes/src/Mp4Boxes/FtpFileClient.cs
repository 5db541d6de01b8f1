using System.Collections.Generic;
using System.IO;
using System.Net;

using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    /// <summary>
    ///     Вспомогательный класс для получения списка файлов 
    ///     и размера файла, расположенного на ftp-сервере.
    /// </summary>
    public class FtpFileClient
    {
        /// <summary>
        ///     Параметры ftp-подключения
        /// </summary>
        readonly ConnectionParameters _copyConnectionParams;

        public FtpFileClient(ConnectionParameters connectionParams)
        {
            _copyConnectionParams = connectionParams;
        }

        /// <summary>
        ///     Получить список файлов в папке 
        ///     по url сетевого ресурса.
        /// </summary>
        /// <returns></returns>
        public List<string> ListFiles()
        {
            // Stays empty if the server gives no response stream.
            List<string> files = new List<string>();

            FtpRequestSettings builder = 
                new FtpRequestSettings(_copyConnectionParams, WebRequestMethods.Ftp.ListDirectory);
            // отменить пассивный режим, поскольку для 
            // старых прошивок оборудования он недоступен.
            builder.UsePassive = false;
            // The request is built from the settings after UsePassive is set, so the override
            // applies.
            using (FtpWebResponse response = (FtpWebResponse)FtpRequestFactory.CreateRequest(builder).GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            {
                if (responseStream != null)
                {
                    using (StreamReader reader = new StreamReader(responseStream, true))
                    {
                        // Each line of the listing becomes one entry, blank lines included, in
                        // server order.
                        while (!reader.EndOfStream)
                            files.Add(reader.ReadLine());
                    }
                }
            }

            return files;
        }

        /// <summary>
        ///     Получить размер файла.
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns></returns>
        public int GetFileSize(string fileName)
        {
            FtpRequestSettings builder =
                new FtpRequestSettings(_copyConnectionParams, fileName, WebRequestMethods.Ftp.GetFileSize);
            // отменить пассивный режим, поскольку для 
            // старых прошивок оборудования он недоступен.
            builder.UsePassive = false;
            using (FtpWebResponse response = (FtpWebResponse) FtpRequestFactory.CreateRequest(builder).GetResponse())
            {
                // ContentLength is a long and is narrowed to int here.
                return (int)response.ContentLength;
            }
        }
    }
}
