/*
 * Builds Firebird connection strings from a Diagnostics2.DatabaseLocation and opens connections
 * with optional retries, logging each failure. OpenConnection either returns an open FbConnection,
 * which the caller must dispose, or throws FaceException. GetBinaryData and TestConnection catch
 * that type to detect an unreachable database. CloseConnection closes without throwing, and
 * CanConnectAsync runs a single-attempt open on a long-running task to report reachability as a
 * bool.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using FaceRecognition;
using FaceRecognition.Settings;
using Gardalor.Config;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage
{
    public class FirebirdConnectionFactory
    {
        private readonly Diagnostics2.DatabaseLocation _databaseLocation;

        public FirebirdConnectionFactory(Diagnostics2.DatabaseLocation dbConfig)
        {
            _databaseLocation = dbConfig;
        }
        public Diagnostics2.DatabaseLocation GetSettings()
        {
            return _databaseLocation;
        }

        /// <summary>
        /// Open connection with DB with multiple attempts
        /// </summary>
        /// <param name="attemptsOpen">Number of attempts to open the DB.</param>
        /// <param name="attemptIntervalMs">Wait between tries in milliseconds.</param>
        /// <returns></returns>
        public FbConnection OpenConnection(int attemptsOpen = 1, int attemptIntervalMs = 30)
        {
            // Example: attemptsOpen 3 with attemptIntervalMs 30 gives up to three opens and a 30
            // ms sleep after each failure, about 90 ms of waiting before the throw. attemptsOpen 0
            // or less still tries once, because the check sits at the loop's end.
            var tryCount = 0;
            var result = false;
            Exception lastException = null;
            // Built once and reused by every attempt.
            var connectionString = BuildConnectionString();
            do
            {
                try
                {
                    var connection = new FbConnection(connectionString);
                    connection.Open();
                    result = true;
                    return connection;
                }
                catch (System.IO.IOException ioException)
                {
                    Diagnostics2.ErrorLogger.LogError(ioException, "OPEN DATABASE FILE EXCEPTION");
                    // Only the first attempt's exception is kept for the summary log below; later
                    // failures are logged only here.
                    if (tryCount == 0)
                    {
                        lastException = ioException;
                    }
                }
                catch (Exception exception)
                {
                    Diagnostics2.ErrorLogger.LogError(exception, "OPEN DATABASE GENERAL EXCEPTION");
                    if (tryCount == 0)
                    {
                        lastException = exception;
                    }
                }

                tryCount++;
                // The sleep follows every failure, including the last one before giving up.
                Thread.Sleep(attemptIntervalMs);
            } while (tryCount < attemptsOpen);

            // Success returns from inside the loop, so arriving here means every attempt failed.
            if (!result)
            {
                if (lastException != null)
                {
                    Diagnostics2.ErrorLogger.LogError(lastException, "The database file is blocked, possibly antivirus.Failed to access the file.");
                }
            }
            else
            {
                if (lastException != null)
                {
                    Diagnostics2.ErrorLogger.LogInfo(lastException.Message + $"The BD file was previously blocked, perhaps antivirus.Managed to access the file after an attempt number {tryCount}");
                }
            }

            // The message is fixed, so the underlying cause appears only in the log entries
            // written above.
            throw new FaceException("OPEN DATABASE FILE UNKNOWN ERROR");
        }

        /// <summary>
        /// Close connection with DB
        /// </summary>
        /// <param name="connection">Database connection</param>
        public static void CloseConnection(FbConnection connection)
        {
            try
            {
                // Any exception from Close is logged at info level and swallowed, so catch blocks
                // can call this without risking a second throw.
                connection.Close();
            }
            catch (Exception exp)
            {
                Diagnostics2.ErrorLogger.LogInfo(exp.Message + "Cannot close DB connection");
            }
        }

        /// <summary>
        /// Generate connection string
        /// </summary>
        /// <returns>Connection string</returns>
        public string BuildConnectionString()
        {
            var databaseName = _databaseLocation.DatabaseName;
            // With pooling off, each Open makes a new server connection and Close ends it. Charset
            // UTF8, dialect 3 and the packet size are fixed, while address, port, credentials,
            // database name and timeouts come from the location.
            var connectionString = new FbConnectionStringBuilder
            {
                ServerType = FbServerType.Default,
                Port = _databaseLocation.ServerPort,
                DataSource = _databaseLocation.ServerAddress,
                UserID = _databaseLocation.UserName,
                Password = _databaseLocation.UserPassword,
                Charset = "UTF8",
                ConnectionTimeout = _databaseLocation.ConnectionTimeout,
                ConnectionLifeTime = _databaseLocation.ConnectionLifetime,
                Dialect = 3,
                PacketSize = 16384,
                Database = databaseName,
                Pooling = false
            };
            return connectionString.ToString();
        }

        /// <summary>
        /// Check DB connection on a separate long running task
        /// </summary>
        /// <param name="settings">Server General settings</param>
        /// <param name="pathBD">Path to DB file</param>
        /// <returns></returns>
        public static async Task<bool> CanConnectAsync(GeneralSettings settings, string pathBD)
        {
            // LongRunning hints the scheduler to give the blocking open its own thread instead of
            // holding a pool thread.
            var task = new Task<bool>(() => TestConnection(settings, pathBD), TaskCreationOptions.LongRunning);
            task.Start();
            var result = await task;

            return result;
        }

        private static bool TestConnection(GeneralSettings settings, string pathBD)
        {
            // A separate location and factory are built from the given settings and path, with a
            // null DatabaseConfig.
            var dbConfig = new Diagnostics2.DatabaseLocation(pathBD, settings, (DatabaseConfig)null);
            var fireBirdDbStorage = new FirebirdConnectionFactory(dbConfig);
            try
            {
                // One attempt with the default 30 ms pause; the connection is disposed as soon as
                // its state is checked.
                using (var connection = fireBirdDbStorage.OpenConnection())
                {
                    if (connection.State.HasFlag(ConnectionState.Open))
                    {
                        return true;
                    }
                }
            }
            catch (FaceException)
            {
                // OpenConnection reports a failed open as FaceException, so that case maps to
                // false.
                return false;
            }

            return false;
        }
    }
}
