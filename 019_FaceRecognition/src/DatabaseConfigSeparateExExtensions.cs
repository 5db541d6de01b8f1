/*
 * Checks whether a database server is reachable by opening a TCP connection to the address and
 * port in the general settings. The client is disposed as soon as the result is known, so the
 * connection is not kept.
 */
namespace FaceRecognition
{
    using System.Threading.Tasks;
    using System.Net.Sockets;
    using System;
    using LogManager = Log.LogManager;
    using Settings;

    public static class DatabaseConfigSeparateExExtensions
    {
        #region Public methods

        public static async Task<bool> IsDatabaseServerAccessible(this GeneralSettings settingsGralEx)
        {
            var hostname = settingsGralEx.IpAddress?.Trim();

            var port = settingsGralEx.Port;

            Int32 sendTimeoutInMs = 500;
            Int32 receiveTimeoutInMs = sendTimeoutInMs;

            // Any failure, such as a null or unresolvable address or a refused connection, is
            // logged with host and port and becomes false rather than an exception. The settings
            // object is read before this block and must not be null.
            try
            {
                using (var client = new TcpClient
                {
                    SendTimeout = sendTimeoutInMs,
                    ReceiveTimeout = receiveTimeoutInMs
                })
                {
                    await client.ConnectAsync(hostname, port);

                    return client.Connected;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(FaceRecognition.DatabaseConfigSeparateExExtensions)).ErrorException(string.Format("On a remote server {0}:{1} Unavailable port of DBMS Firebird", hostname, port), ex);

                return false;
            }


        }

        #endregion Public methods
    }
}
