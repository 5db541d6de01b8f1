/*
 * Turns one DatabaseConnection's settings into Npgsql connections. BuildConnectionString formats
 * the settings as key=value pairs. OpenConnection opens a connection from that string and logs,
 * then rethrows, any failure. CloseConnection closes a connection and only logs errors.
 */
using System;
using System.Net.Sockets;
using Npgsql;
using InteractiveSearch.Common;

namespace CrossCameraGrouping
{
    class ConnectionFactory
    {
        private readonly DatabaseConnection dbConfig;

        public ConnectionFactory(DatabaseConnection data)
        {
            dbConfig = data;
        }

        public DatabaseConnection Settings => dbConfig;

        /// <summary>
        /// The caller owns the returned open connection and must close or dispose it. The catches
        /// run from most to least specific exception type, so each failure is logged with the most
        /// fitting cause before it is rethrown unchanged.
        /// </summary>
        public NpgsqlConnection OpenConnection()
        {
            string connectionString = BuildConnectionString();

            try
            {
                NpgsqlConnection connection = new NpgsqlConnection(connectionString);
                connection.Open();
                return connection;
            }
            catch (PostgresException ex)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(ex, "Connect to PostgreSQL DB: " + LinkMatchingHelpers.DescribeDatabaseError(ex.SqlState));
                throw;
            }
            catch (SocketException ex)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(ex, "Connect to PostgreSQL DB: Wrong IP address or server is not running");
                throw;
            }
            catch (Exception ex)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(ex, "Connect to PostgreSQL DB: OPEN DATABASE GENERAL EXCEPTION");
                throw;
            }    
        }

        public static void CloseConnection(NpgsqlConnection connection)
        {
            try
            {
                connection.Close();
            }
            catch (Exception ex)
            {
                InteractiveSearchLogging.GetLogger()?.Warning(ex.Message + "Cannot close DB connection");
            }    
        }

        public string BuildConnectionString()
        {
            // The Provider setting fills the Database key, so it names the database that is
            // opened.
            return $"Host={dbConfig.Host};Port={dbConfig.Port};Username={dbConfig.UserName};Password={dbConfig.Password};Database={dbConfig.Provider}";
        }
    }
}
