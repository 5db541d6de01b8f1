// Written for 039 (GAPS.md): the object store and log the channel uses, under the names it calls them.
// The store is 004's: ServiceLocator is MoDbStorageManager, RemoteStorage its MoDbPostgreSqlStorage.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CrossCameraGrouping;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using idExp9m5mIvsOYwvewAL;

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

        /// <summary>The object database of the server (one for all channels), the channel added to its sources.</summary>
        public RemoteStorage CreateStorage(Guid sourceId, PostgreSqlConnection connection, string libraryPath)
        {
            var database = DatabaseConnection.CreateModbConnection(connection.Host, connection.Port, connection.User, connection.Password);
            return new RemoteStorage(MoDbStorageManager.GetInstance().GetStorage(sourceId, database, null));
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
