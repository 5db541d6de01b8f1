using System;

using Gardalor.IpDevices.NetworkPorts;

namespace Mp4Boxes
{
    /// <summary>
    /// Класс, содержащий вспомагательные функции для работы с FTP
    /// </summary>
    public static class FtpDefaults
    {
        /// <summary>
        /// Формирование строки подключения к ftp-серверу.
        /// </summary>
        /// <param name="address">IP-адрес сервера</param>
        /// <param name="port">Порт сервера</param>
        /// <returns></returns>
        public static string BuildFtpUrl(string address, int port = 21)
        {
            return String.Format(@"ftp://{0}:{1}", address, port);
        }

        /// <summary>
        /// Описание сетевого порта для FTP-подключений
        /// </summary>
        public static readonly ArchiveReadContext.PortDescriptor FtpPort =
            new ArchiveReadContext.PortDescriptor(21, 21, "FtpPortName", "FtpPortComment",
                                       NetworkPortType.Remote, System.Net.Sockets.ProtocolType.Tcp);
    }
}
