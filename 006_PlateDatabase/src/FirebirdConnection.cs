/*
 * Owns a single Firebird connection that is opened on demand and tracked by a flag. Open does
 * nothing if the connection is already open, and it reports failure as false instead of throwing.
 * GetOpenConnection requires a prior successful Open. Close, also reached through Dispose, resets
 * both fields so a later Open starts fresh.
 */
using System;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using Replication;

namespace PlateDatabase
{
    internal class FirebirdConnection : ILocalDatabase, IDisposable
    {
        private readonly FirebirdConnectionInfo _connectionInfo;
        private FbConnection _connection;
        /// <summary>
        /// Set only after OpenConnection returns, so a failed Open leaves it false.
        /// </summary>
        private bool _isOpen;

        public FirebirdConnection(FirebirdConnectionInfo dbSettings) { _connectionInfo = dbSettings; }
        public bool IsConnected() => CheckConnectionOpen();

        public FbConnection GetOpenConnection()
        {
            if (!_isOpen)
                throw new InvalidOperationException("Connection is not opened.");
            return _connection;
        }

        public bool Open()
        {
            try
            {
                if (_isOpen) return true;
                var connector = new FirebirdConnector(_connectionInfo);
                _connection = connector.OpenConnection(1, 30);
                _isOpen = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Close()
        {
            if (!_isOpen) return;
            FirebirdConnector.CloseConnection(_connection);
            _connection?.Dispose();
            _isOpen = false;
            _connection = null;
        }

        public void Dispose() => Close();

        /// <summary>
        /// The flag alone can be stale, so the live connection state is checked too. A set flag
        /// with a connection that is no longer open reports false.
        /// </summary>
        bool CheckConnectionOpen()
        {
            if (!_isOpen) return false;
            return _connection.State.HasFlag(ConnectionState.Open);
        }
    }
}
