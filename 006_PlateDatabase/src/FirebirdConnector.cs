/*
 * Opens and closes Firebird connections described by a FirebirdConnectionInfo. OpenConnection
 * builds a connection string from that info and tries to open it up to the requested number of
 * times with a pause between tries, logging each failure. When the attempts run out it throws
 * CarException. CloseConnection logs any error instead of rethrowing it.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.IO;
using System.Threading;
using PlateRecognition;

namespace PlateDatabase
{
    internal class FirebirdConnector
    {
        private readonly FirebirdConnectionInfo connectionInfo;

        public FirebirdConnector(FirebirdConnectionInfo parameters)
        {
           connectionInfo= parameters;
        }

        public FirebirdConnectionInfo GetConnectionSettings() => connectionInfo;

        /// <summary>
        /// attemptDelay is in milliseconds because it goes to Thread.Sleep; the do-while runs its
        /// body at least once, so a connectAttempts of 0 or less still makes one attempt.
        /// </summary>
        public FbConnection OpenConnection(int connectAttempts = 1, int attemptDelay = 30)
        {
            var currentAttempt = 0;
            Exception connectionException = null;
            var connectionString = BuildConnectionString();
            do
            {
                try
                {
                    var fbConnection = new FbConnection(connectionString);
                    {
                        fbConnection.Open();
                        // A non-null connectionException means an earlier attempt failed, so
                        // success is logged with the retry count: failing once and then opening
                        // logs attempt number 1.
                        if (connectionException != null)
                            AppEnvironment.LogHelper.Logger.Ycx57EqdO0J(connectionException.Message +
                                "The BD file was previously blocked, perhaps antivirus.Managed to access the file after an attempt number " +
                                currentAttempt.ToString());
                        return fbConnection;
                    }
                }
                catch (IOException ex)
                {
                    AppEnvironment.LogHelper.Logger.f9y57Vlv7Ml(ex, "OPEN DATABASE FILE EXCEPTION");
                    // Only the first attempt's exception is kept; it drives the success note above
                    // and is logged again if every attempt fails.
                    if (currentAttempt == 0)
                        connectionException = ex;
                }
                catch (Exception ex)
                {
                    AppEnvironment.LogHelper.Logger.f9y57Vlv7Ml(ex, "OPEN DATABASE GENERAL EXCEPTION");
                    if (currentAttempt == 0)
                        connectionException = ex;
                }

                currentAttempt++;
                Thread.Sleep(attemptDelay);
            } while (currentAttempt < connectAttempts);

            if (connectionException != null)
                AppEnvironment.LogHelper.Logger.f9y57Vlv7Ml(connectionException,
                    "The database file is blocked, possibly antivirus.Failed to access the file.");

            throw new CarException("OPEN DATABASE FILE UNKNOWN ERROR");
        }

        public static void CloseConnection(FbConnection connection)
        {
            // Errors from Close, including one caused by a null connection, are logged rather than
            // thrown.
            try
            {
                connection.Close();
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Ycx57EqdO0J($"{ex.Message}" + "Cannot close DB connection");
            }
        }

        /// <summary>
        /// With pooling off, each OpenConnection makes a new physical connection that ends when the
        /// caller closes or disposes it.
        /// </summary>
        public string BuildConnectionString() => new FbConnectionStringBuilder
        {
            ServerType = FbServerType.Default,
            Port = connectionInfo.ServerPort,
            DataSource = connectionInfo.Host,
            UserID = connectionInfo.User,
            Password = connectionInfo.Password,
            Charset = "UTF8",
            ConnectionTimeout = connectionInfo.LoginTimeout,
            ConnectionLifeTime = connectionInfo.QueryTimeout,
            Dialect = 3,
            PacketSize = 16384,
            Database = connectionInfo.DatabasePath,
            Pooling = false //IMPORTANT DO NOT SET VALUE ON TRUE
        }.ToString();
    }
}
