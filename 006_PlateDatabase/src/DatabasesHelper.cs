/*
 * Hands out one shared car session per camera id and connection string and counts how many callers
 * hold it. A tracker records the lease count and owns a handle that pairs the session with its
 * region. Acquire fetches or builds the session and adds a lease. Release removes a lease and
 * tears everything down when none remain. Asking for a different region replaces the session and
 * moves its leases to the new tracker. The same file also holds the Firebird connection settings
 * those sessions are built from.
 */
using System;
using System.Linq;

namespace PlateDatabase
{
    internal class SessionRegistry
    {
        #region Singleton
        private static SessionRegistry _instance;
        private static readonly object InstanceLock = new object();

        /// <summary>
        /// Creates the single registry lazily, under a lock, so concurrent first calls cannot
        /// create two instances.
        /// </summary>
        public static SessionRegistry Instance()
        {
            lock (InstanceLock)
            {
                return _instance ?? (_instance = new SessionRegistry());
            }
        }
        #endregion

        #region Vars
        /// <summary>
        /// Guards _leases. Both public methods take this lock, and the private helpers assume the
        /// caller already holds it.
        /// </summary>
        private readonly object _syncRoot = new object();
        private readonly System.Collections.Generic.List<LeaseTracker> _leases = new System.Collections.Generic.List<LeaseTracker>();
        #endregion

        #region Methods

        private SessionRegistry()
        {
        }

        #region Public

        /// <summary>
        /// Every path through GetOrCreateSession leaves a tracker registered for this camera and
        /// connection string. So the lookup afterwards finds it, and one lease is added per call.
        /// </summary>
        public ICarSession Acquire(Guid cameraId, string region, string connectionString, ConnectionSettingsPair connectionsSettings, ICarCommandProcessor plateRecognitionServerVerificationRulesConfig)
        {
            lock (_syncRoot)
            {
                var dbPropertiesProvider = GetOrCreateSession(cameraId, region, connectionString, connectionsSettings, plateRecognitionServerVerificationRulesConfig);
                var connectionHolder = FindLease(cameraId, connectionString);
                if (connectionHolder == null) return dbPropertiesProvider;
                connectionHolder.Acquire();
                return dbPropertiesProvider;
            }
        }

        /// <summary>
        /// Unknown pairs are ignored. Only when the tracker reports no remaining leases are the
        /// session disposed, the tracker dropped and the cached store for the same pair removed.
        /// </summary>
        public void Release(Guid cameraId, string connectionString)
        {
            lock (_syncRoot)
            {
                var connectionHolder = FindLease(cameraId, connectionString);
                if (connectionHolder == null) return;

                connectionHolder.Release();
                if (connectionHolder.IsLeased()) return;

                connectionHolder.Owner().Dispose();
                _leases.Remove(connectionHolder);

                CacheRegistry.Instance().RemoveStore(cameraId, connectionString);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// A tracker whose region key equals the requested region reuses its session. A different
        /// region flushes and disposes the old session and builds a new one. The old tracker's
        /// leases then move over one at a time: an old tracker holding 3 leases gives the new
        /// tracker 3 more, before Acquire adds its own.
        /// </summary>
        private ICarSession GetOrCreateSession(Guid cameraId, string region, string connectionString, ConnectionSettingsPair connectionsSettings, ICarCommandProcessor plateRecognitionServerVerificationRulesConfig)
        {
            var connectionHolder = FindLease(cameraId, connectionString);
            if (connectionHolder == null) return CreateSession(cameraId, region, connectionString, connectionsSettings, plateRecognitionServerVerificationRulesConfig);

            SessionHandle connection = connectionHolder.Owner();
            if (connection.Key().Equals(region)) return connection.Session();
            // Flush is called while the session is still live, before Dispose.
            connection.Session().Flush();
            connection.Dispose();
            // The old tracker must go first. Otherwise CreateSession would find it and return a
            // session without registering a tracker for it.
            _leases.Remove(connectionHolder);
            var session = CreateSession(cameraId, region, connectionString, connectionsSettings, plateRecognitionServerVerificationRulesConfig);
            var replacement = FindLease(cameraId, connectionString);
            while (connectionHolder.IsLeased())
            {
                connectionHolder.Release();
                replacement.Acquire();
            }
            return session;
        }

        /// <summary>
        /// Wraps a new CarRepository in a handle keyed by region. It registers a tracker for that
        /// handle only when none exists yet for this camera and connection string.
        /// </summary>
        private ICarSession CreateSession(Guid cameraId, string region, string connectionString, ConnectionSettingsPair connectionsSettings, ICarCommandProcessor plateRecognitionServerVerificationRulesConfig)
        {
            var dbProvidersHolder = new CarRepository(connectionsSettings, plateRecognitionServerVerificationRulesConfig, cameraId);
            var persistentConnection = new SessionHandle(region, dbProvidersHolder);
            // When a tracker already exists, the new session is returned but not stored, and the
            // tracker keeps its old handle.
            if (FindLease(cameraId, connectionString) != null)
            {
                return dbProvidersHolder;
            }
            var connectionHolder = new LeaseTracker(connectionString, cameraId, persistentConnection);
            
            _leases.Add(connectionHolder);
            return dbProvidersHolder;
        }

        /// <summary>
        /// Does a linear search that matches the exact connection string (ordinal equality) and the
        /// camera id. Returns null when nothing matches.
        /// </summary>
        private LeaseTracker FindLease(Guid cameraId, string connectionString)
        {
            return _leases.FirstOrDefault(holder => holder.Name() == connectionString && holder.Id() == cameraId);
        }

        #endregion

        #endregion
    }

    internal partial class FirebirdConnectionInfo
    {
        public readonly string DatabasePath;
        public readonly bool IsShared = true;
        public readonly string Host = "127.0.0.1";
        public readonly int Port = 3050;
        public readonly string User = "SYSDBA";
        public readonly string Password = "masterkey";
        public readonly int LoginTimeout = 60;
        public readonly int QueryTimeout = 60;

        /// <summary>
        /// Without general settings, the built-in defaults stay and the connection counts as
        /// shared. With them, a dedicated setup takes host (trimmed), port and credentials from the
        /// general settings. A shared setup takes them from the database config, which must then be
        /// non-null.
        /// </summary>
        public FirebirdConnectionInfo(string connectionString, AutoVPRSPlugin.GeneralSettings generalSettings, Gardalor.Config.DatabaseConfig databaseConfig)
        {
            DatabasePath = connectionString;
            if (generalSettings == null) return;

            bool isDedicated = generalSettings.IsDedicated;
            Host = isDedicated ? generalSettings.IpAddress.Trim() : databaseConfig.Ip;
            Port = isDedicated ? generalSettings.Port : databaseConfig.Port;
            User = isDedicated ? generalSettings.User : databaseConfig.User;
            Password = isDedicated ? generalSettings.Password : databaseConfig.Password;
            IsShared = !isDedicated;
        }

        /// <summary>
        /// Keeps only the file name of DatabasePath and places it under a relative Databases
        /// folder. For example, a path ending in cars.fdb gives Databases combined with cars.fdb.
        /// </summary>
        public string DatabaseFilePath() => System.IO.Path.Combine("Databases", System.IO.Path.GetFileName(DatabasePath));
    }

    internal partial class ConnectionSettingsPair
    {
        public readonly FirebirdConnectionInfo Primary;
        public readonly FirebirdConnectionInfo Secondary;
        public readonly bool IsDedicated;

        /// <summary>
        /// IsDedicated is derived from the primary settings alone, so those must be non-null. The
        /// secondary settings are stored as given.
        /// </summary>
        public ConnectionSettingsPair(FirebirdConnectionInfo settings, FirebirdConnectionInfo serviceDatabaseSettings)
        {
            Primary = settings;
            Secondary = serviceDatabaseSettings;
            IsDedicated = !settings.IsShared;
        }
    }

    /// <summary>
    /// Pairs a session with the region key it was created for. Disposing the handle disposes that
    /// session.
    /// </summary>
    internal class SessionHandle : IDisposable
    {
        #region Vars

        private readonly string _key;
        private readonly ICarSession _session;

        #endregion

        #region Methods

        public SessionHandle(string key, ICarSession session)
        {
            _key = key;
            _session = session;
        }

        public string Key() => _key;
        public ICarSession Session() => _session;

        public void Dispose() => Session().Dispose();

        #endregion
    }
}
