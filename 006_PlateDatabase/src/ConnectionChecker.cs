/*
 * Tests, off the calling thread, whether a Firebird database described by the settings and auth
 * type can be opened. CanConnectAsync runs the blocking CanConnect as a long-running task, and
 * CanConnect makes one open attempt and reports whether the connection state includes Open.
 */
using AutoVPRSPlugin;
using System.Data;
using System.Threading.Tasks;

namespace PlateDatabase
{
    internal class ConnectionChecker
    {
        private static bool CanConnect(GeneralSettings serverSettings, string authType)
        {
            var connector = new FirebirdConnector(new FirebirdConnectionInfo(authType, serverSettings, null));
            // A failure to open gives false; the connection is disposed on return.
            try
            {
                // A single attempt, so a failed check costs one connect timeout plus the 30 ms
                // pause before CarException is thrown.
                using var connection = connector.OpenConnection(1, 30);
                return connection.State.HasFlag(ConnectionState.Open);
            }
            catch (PlateRecognition.CarException)
            {
                return false;
            }
        }

        public async Task<bool> CanConnectAsync(GeneralSettings serverSettings, string authType)
        {
            var task = new Task<bool>(() => CanConnect(serverSettings, authType), TaskCreationOptions.LongRunning);
            task.Start();
            return await task;
        }
    }
}
