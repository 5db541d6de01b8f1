// Written for 039: the object store and log the channel uses, under the names it calls them.
// The store is 004's: ServiceLocator is MoDbStorageManager, RemoteStorage its MoDbPostgreSqlStorage.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CrossCameraGrouping;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using ChannelAnalysts;

namespace InteractiveSearchHost.ServiceHost
{
    public class AppLogger
    {
        private static readonly AppLogger Logger = new AppLogger();

        public static AppLogger Instance => Logger;

        public static AppLogger GetInstance() => Logger;

        public void Error(Exception exception, string message) => AppServices.Logger.GetLogger("InteractiveSearch").Error(exception, message);

        public void Warning(string message) => AppServices.Logger.GetLogger("InteractiveSearch").Warn(message);
    }

    public class PostgreSqlConnection
    {
        public string Host { get; private set; }

        public int Port { get; private set; }

        public string User { get; private set; }

        public string Password { get; private set; }

        public static PostgreSqlConnection FromParameters(string host, int port, string user, string password) =>
            new PostgreSqlConnection { Host = host, Port = port, User = user, Password = password };
    }

    public class RemoteStorage
    {
        private readonly MoDbPostgreSqlStorage _storage;

        internal RemoteStorage(MoDbPostgreSqlStorage storage)
        {
            _storage = storage;
        }

        public bool IsConnected() => _storage.IsInitialized();

        public Task SaveEventAsync(Guid sourceId, MotionObjectEvent motionEvent) => _storage.SaveMotionEventAsync(sourceId, motionEvent);
    }

    public class ServiceLocator
    {
        private static readonly ServiceLocator Locator = new ServiceLocator();

        public static ServiceLocator GetInstance() => Locator;

        /// <summary>How often the store's cleanup is asked for (it runs at most once a minute).</summary>
        public static readonly TimeSpan CleanupPoll = TimeSpan.FromSeconds(10);

        private Gardalor.Common.IArchiveService _archive;
        private System.Threading.Timer _cleanup;

        /// <summary>The server's archive, whose frames the store searches.</summary>
        public void UseArchive(Gardalor.Common.IArchiveService archive) => _archive = archive;

        /// <summary>
        /// The object database of the server (one for all channels), the channel added to its sources; with the
        /// server's archive as its frame searcher, its periodic cleanup runs from then on (objects older than the
        /// archive's recordings are dropped).
        /// </summary>
        public RemoteStorage CreateStorage(Guid sourceId, PostgreSqlConnection connection, string libraryPath)
        {
            var database = DatabaseConnection.CreateModbConnection(connection.Host, connection.Port, connection.User, connection.Password);
            var storage = new RemoteStorage(MoDbStorageManager.GetInstance().GetStorage(sourceId, database, _archive));
            lock (this)
                if (_archive != null && _cleanup == null)
                    _cleanup = new System.Threading.Timer(_ => Cleanup(), null, TimeSpan.Zero, CleanupPoll);
            return storage;
        }

        private static void Cleanup()
        {
            try
            {
                MoDbStorageManager.GetInstance().RunPeriodicCleanup();
            }
            catch (Exception exception)
            {
                AppLogger.GetInstance().Error(exception, "The object store's cleanup failed");
            }
        }

        /// <summary>Each object is written by its own insert, so nothing waits here.</summary>
        public void Flush()
        {
        }
    }

    /// <summary>Found objects of a frame as frame-part links of the channel.</summary>
    public class FrameLinkWriter
    {
        private readonly BasePerspectiveInitialiseSettings _perspective;

        public FrameLinkWriter(BasePerspectiveInitialiseSettings perspective)
        {
            _perspective = perspective;
        }

        public List<FramePartLink> CreateFrameLinks(Guid channelId, FrameBuffer frame, IReadOnlyList<IMotionObjectDescription> objects)
        {
            var links = new List<FramePartLink>();
            foreach (var description in objects)
            {
                var index = description?.Index?.Serialize();
                if (index != null)
                    links.Add(new FramePartLink(Guid.NewGuid(), channelId, frame.GetTimestamp(), null, description.ObjectRect, index, FramePartLinkType.Motion));
            }
            return links;
        }
    }
}
