using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using FaceRecognition;
using FaceRecognition.Settings;
using Gardalor.Config;

// The face module's log, its database locations and the table/serialization helpers the
// Firebird face database and its replication use.
namespace Diagnostics2
{
    /// <summary>
    /// The face module's log ("FaceRecognition"), written through the server's logs.
    /// </summary>
    public static class ErrorLogger
    {
        private static Abstractions.ComponentLogger Logger => AppServices.Logger.GetLogger("FaceRecognition");

        public static void LogError(Exception exception, string message) => Logger.Error(exception, message);

        public static void LogException(Exception exception, string message) => Logger.Error(exception, message);

        public static void AddErrorException(Exception exception, string message) => Logger.Error(exception, message);

        public static void EE(Exception exception, string message) => Logger.Error(exception, message);

        public static void Error(Exception exception, string message) => Logger.Error(exception, message);

        public static void LogExceptionStatic(Exception exception, string message) => Logger.Error(exception, message);

        public static void Error(string message) => Logger.Error(message);

        public static void LogMessage(string message) => Logger.Info(message);

        public static void LogInfo(string message) => Logger.Info(message);

        public static void Info(string message) => Logger.Info(message);

        public static void Log(string message) => Logger.Info(message);

        public static void LogImportant(string message) => Logger.Info(message);

        public static void AddEmergencyMessage(string message) => Logger.Info(message);

        public static void LogDebug(string message) => Logger.Info(message);

        public static void AddDebugMessage(string message) => Logger.Info(message);

        public static void LogToDebugStatic(string message) => Logger.Info(message);

        /// <summary>
        /// This machine's name: the replication marks its changes with it.
        /// </summary>
        public static string GetHostModelIdentifierStatic() => Environment.MachineName;
    }

    /// <summary>
    /// Where one face database lives: its file (on this machine or on the database server) and the
    /// Firebird server's address and credentials.
    /// </summary>
    public class DatabaseLocation : DatabaseConfigEx
    {
        public DatabaseLocation(string fileName, GeneralSettings settings, DatabaseConfig configSysDB)
            : base(fileName, settings, configSysDB)
        {
        }

        public string DatabasePath => FileName;

        public string DatabaseName => FileName;

        public string ServerAddress => Ip;

        public int ServerPort => Port;

        public string UserName => User;

        public string UserPassword => Password;

        /// <summary>
        /// Connection timeout, seconds.
        /// </summary>
        public int ConnectionTimeout => 15;

        /// <summary>
        /// Connection lifetime, seconds (0: no limit).
        /// </summary>
        public int ConnectionLifetime => 0;

        /// <summary>
        /// The database file is opened by this process (no server named).
        /// </summary>
        public bool IsEmbedded => string.IsNullOrEmpty(Ip);

        public bool UseReducedRecordWeight => false;

        public string GetDirectory() => DirName;
    }

    /// <summary>
    /// The face database and, when replication is on, its replica on the system database server.
    /// </summary>
    public class CacheOptions
    {
        public CacheOptions(DatabaseLocation databasePath, DatabaseLocation replicaDatabasePath)
        {
            DatabasePath = databasePath;
            ReplicaDatabasePath = replicaDatabasePath;
        }

        public DatabaseLocation DatabasePath { get; }

        public DatabaseLocation ReplicaDatabasePath { get; }

        /// <summary>
        /// The copy this machine holds when the face database is on a dedicated server: the replica.
        /// </summary>
        public DatabaseLocation CommittedSettings => ReplicaDatabasePath;

        /// <summary>
        /// The face database the module works on.
        /// </summary>
        public DatabaseLocation CurrentSettings => DatabasePath;

        /// <summary>
        /// Replication runs when the face database is on a dedicated server and a replica is set.
        /// </summary>
        /// <summary>
        /// The cache is filled from the database once right at its creation, not only at the
        /// first update period.
        /// </summary>
        public bool UpdateImmediately => true;

        public bool IsReplicationEnabled => ReplicaDatabasePath != null && !DatabasePath.IsUseSystemDBConfig;
    }
}

namespace Diagnostics2
{
    /// <summary>
    /// What the engine reports about a face index it built (its quality and sizes), for the log.
    /// </summary>
    public class IndexDiagnostics
    {
        private readonly string _info;

        public IndexDiagnostics(string info)
        {
            _info = info;
        }

        public string GetInfo() => _info;
    }
}

namespace ArchiveSearch
{
    /// <summary>
    /// Binary (BinaryFormatter) form of the face database's blobs.
    /// </summary>
    public static class BinarySerializer
    {
        public static void Serialize(Stream stream, object value) => new BinaryFormatter().Serialize(stream, value);

        public static T Deserialize<T>(Stream stream) => (T)new BinaryFormatter().Deserialize(stream);

        public static T nHAo3k2jt2j<T>(Stream stream) => Deserialize<T>(stream);
    }
}

namespace ArchiveSearch
{
    /// <summary>
    /// A row of a replicated table: its key and its change stamp.
    /// </summary>
    public interface Entity
    {
        KeyEntity Owner { get; }

        DateTime Timestamp { get; }
    }

    /// <summary>
    /// A row's key; keys of one table compare by value.
    /// </summary>
    public abstract class KeyEntity
    {
    }

    public sealed class EntityId : KeyEntity
    {
        public EntityId(Guid id)
        {
            jgGlwGXDsGA = id;
        }

        public Guid jgGlwGXDsGA { get; }

        public override bool Equals(object obj) => obj is EntityId other && other.jgGlwGXDsGA == jgGlwGXDsGA;

        public override int GetHashCode() => jgGlwGXDsGA.GetHashCode();
    }

    public sealed class PersonGroupKey : KeyEntity
    {
        public PersonGroupKey(Guid personId, Guid groupId)
        {
            PersonId = personId;
            GroupId = groupId;
        }

        public Guid PersonId { get; }

        public Guid GroupId { get; }

        public override bool Equals(object obj) => obj is PersonGroupKey other && other.PersonId == PersonId && other.GroupId == GroupId;

        public override int GetHashCode() => PersonId.GetHashCode() ^ GroupId.GetHashCode();
    }

    /// <summary>
    /// A database the replication opens and closes.
    /// </summary>
    public interface IDatabaseReference
    {
        bool IsOpen();

        bool Open();

        void Close();
    }

    /// <summary>
    /// One table of a database as the replication reads and writes it.
    /// </summary>
    public interface Repository
    {
        DateTime GetLastTimestamp();

        int GetRecordsCount();

        IEnumerable<KeyEntity> GetAllKeys();

        void InsertAll(IEnumerable<Entity> entities);

        void UpdateAll(IEnumerable<Entity> entities);

        void DeleteAll(IEnumerable<KeyEntity> keys);

        int CountSince(DateTime since);

        IEnumerable<Entity> GetPage(DateTime since, int skip, int count);
    }

    /// <summary>
    /// A replicated table's name and its place in the replication order.
    /// </summary>
    public class TableDescriptor
    {
        public TableDescriptor(string name, int order)
        {
            Name = name;
            Order = order;
        }

        public string Name { get; }

        public int Order { get; }
    }

    /// <summary>
    /// The tables a replication copies and how each is opened in a database.
    /// </summary>
    public interface IStorageContext
    {
        IEnumerable<TableDescriptor> GetTableDescriptors();

        Repository CreateTable(string tableName, IDatabaseReference database);
    }
}

namespace ArchiveSearch
{
    /// <summary>
    /// Archive event searches run off the caller's thread.
    /// </summary>
    public static class ArchiveSearchClient
    {
        public static System.Threading.Tasks.Task<Gardalor.Archiving.FindSpecialEventsResult> FindSpecialEventsAsync(Gardalor.Common.IArchiveService archive, Gardalor.Common.FindSpecialEventsRequest request)
        {
            return System.Threading.Tasks.Task.Run(() => archive.FindSpecialEvents(request));
        }

        public static System.Threading.Tasks.Task<Gardalor.Archiving.FindSpecialEventsResult> FindEventsAsync(Gardalor.Common.IArchiveService archive, Gardalor.Common.FindSpecialEventsRequest request)
        {
            return System.Threading.Tasks.Task.Run(() => archive.FindSpecialEventsPaged(request));
        }
    }

    /// <summary>
    /// Turns a photo upright by its EXIF orientation (tag 0x0112), then drops the tag.
    /// </summary>
    public static class ImageMetadataFixer
    {
        private const int OrientationTag = 0x0112;

        public static void ApplyOrientation(System.Drawing.Image image)
        {
            if (Array.IndexOf(image.PropertyIdList, OrientationTag) < 0)
                return;
            var orientation = image.GetPropertyItem(OrientationTag).Value[0];
            System.Drawing.RotateFlipType flip;
            switch (orientation)
            {
                case 2: flip = System.Drawing.RotateFlipType.RotateNoneFlipX; break;
                case 3: flip = System.Drawing.RotateFlipType.Rotate180FlipNone; break;
                case 4: flip = System.Drawing.RotateFlipType.Rotate180FlipX; break;
                case 5: flip = System.Drawing.RotateFlipType.Rotate90FlipX; break;
                case 6: flip = System.Drawing.RotateFlipType.Rotate90FlipNone; break;
                case 7: flip = System.Drawing.RotateFlipType.Rotate270FlipX; break;
                case 8: flip = System.Drawing.RotateFlipType.Rotate270FlipNone; break;
                default: flip = System.Drawing.RotateFlipType.RotateNoneFlipNone; break;
            }
            image.RotateFlip(flip);
            image.RemovePropertyItem(OrientationTag);
        }
    }

    public static class ImageResolution
    {
        /// <summary>
        /// Gives the bitmap the DPI of its source.
        /// </summary>
        public static void SetResolution(System.Drawing.Bitmap bitmap, float horizontalDpi, float verticalDpi)
        {
            bitmap.SetResolution(horizontalDpi, verticalDpi);
        }
    }
}
