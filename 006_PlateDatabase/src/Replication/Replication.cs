using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ColorTools;
using PlateDatabase;

// The replication API 006 is written against, joined to 072's replication engine (ColorTools.ReplicationEngine):
// the database's tables are its stores, records its timestamped entities, the two Firebird databases its two sources.
namespace Replication
{
    /// <summary>
    /// A record of a replicated table: its key and its change time.
    /// </summary>
    internal abstract class Entity : ITimestampSource
    {
        public abstract EntityKey GetKey();

        public abstract DateTime Timestamp();

        IEntityKey ITimestampSource.GetTimestamp() => GetKey();

        DateTime ITimestampSource.GetCurrentTime() => Timestamp();
    }

    internal abstract class EntityKey : IEntityKey, IEquatable<IEntityKey>
    {
        public abstract bool Equals(IEntityKey other);

        public override bool Equals(object obj) => obj is IEntityKey key && Equals(key);

        public abstract override int GetHashCode();
    }

    /// <summary>
    /// The key of a car or a group: its id.
    /// </summary>
    internal sealed class EntityId : EntityKey
    {
        public EntityId(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        public override bool Equals(IEntityKey other) => other is EntityId id && id.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();
    }

    /// <summary>
    /// The key of a car's membership of a group.
    /// </summary>
    internal sealed class CarGroupKey : EntityKey
    {
        public CarGroupKey(Guid carId, Guid groupId)
        {
            CarId = carId;
            GroupId = groupId;
        }

        public Guid CarId { get; }

        public Guid GroupId { get; }

        public override bool Equals(IEntityKey other) => other is CarGroupKey key && key.CarId == CarId && key.GroupId == GroupId;

        public override int GetHashCode() => CarId.GetHashCode() * 31 + GroupId.GetHashCode();
    }

    /// <summary>
    /// A replicated table (name, replication order).
    /// </summary>
    internal class TableDescriptor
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
    /// A table's repository over one database.
    /// </summary>
    internal abstract class RepositoryBase
    {
        /// <summary>
        /// The key's parameters: a car's membership by car and group (@cid, @gid), a car or group by its id (@Id).
        /// </summary>
        protected static void AssignKeyParameters(EntityKey key, FirebirdSql.Data.FirebirdClient.FbParameterCollection parameters)
        {
            switch (key)
            {
                case CarGroupKey link:
                    parameters.Add(new FirebirdSql.Data.FirebirdClient.FbParameter("@cid", FirebirdSql.Data.FirebirdClient.FbDbType.Guid) { Value = link.CarId });
                    parameters.Add(new FirebirdSql.Data.FirebirdClient.FbParameter("@gid", FirebirdSql.Data.FirebirdClient.FbDbType.Guid) { Value = link.GroupId });
                    break;
                case EntityId id:
                    parameters.Add(new FirebirdSql.Data.FirebirdClient.FbParameter("@Id", FirebirdSql.Data.FirebirdClient.FbDbType.Guid) { Value = id.Value });
                    break;
            }
        }
    }

    /// <summary>
    /// A database replication connects to.
    /// </summary>
    internal interface ILocalDatabase
    {
        bool IsConnected();

        bool Open();

        void Close();

        void Dispose();
    }

    /// <summary>
    /// The tables replicated and their repositories over a database.
    /// </summary>
    internal interface IRemoteDatabase
    {
        IEnumerable<TableDescriptor> GetTables();

        RepositoryBase CreateTable(string tableName, ILocalDatabase database);
    }

    /// <summary>
    /// Which way the copy goes: with Primary the engine's second database (the repository's Primary, where
    /// changes are written) is copied into its first (the Secondary); with Secondary the other way.
    /// </summary>
    internal enum ReplicationRole
    {
        Primary = 0,
        Secondary = 1
    }

    /// <summary>
    /// Keeps two databases equal through 072's engine (a pass every minute or on Synchronize);
    /// ConnectionChanged follows each completed or failed pass.
    /// </summary>
    internal class ReplicationEngine
    {
        private readonly ColorTools.ReplicationEngine engine;

        public ReplicationEngine(IRemoteDatabase tables, ILocalDatabase first, ILocalDatabase second, ReplicationRole role, Guid id)
        {
            // 072's engine brings its first source up to its second (deletes and copies go to the first).
            var target = role == ReplicationRole.Primary ? first : second;
            var source = role == ReplicationRole.Primary ? second : first;
            engine = new ColorTools.ReplicationEngine(new TableStores(tables), new DatabaseSource(target), new DatabaseSource(source), new EngineLog(), id);
            engine.AddCompletedHandler(() => ConnectionChanged?.Invoke());
            engine.AddFailedHandler(() => ConnectionChanged?.Invoke());
        }

        public event Action ConnectionChanged;

        public void Start() => engine.Start();

        public void Stop() => engine.Reset();

        public void Synchronize() => engine.Stop();

        private class TableStores : IStoreProvider
        {
            private readonly IRemoteDatabase tables;

            public TableStores(IRemoteDatabase tables)
            {
                this.tables = tables;
            }

            public IEnumerable<RepositoryInfo> GetItems() => tables.GetTables().Select(t => new RepositoryInfo(t.Name, t.Order));

            public IRecordStore OpenStore(string name, IFrameSource frameSource) =>
                new TableStore((FirebirdRepository)tables.CreateTable(name, ((DatabaseSource)frameSource).Database));
        }

        private class TableStore : IRecordStore
        {
            private readonly FirebirdRepository repository;

            public TableStore(FirebirdRepository repository)
            {
                this.repository = repository;
            }

            public DateTime LastUpdated() => repository.GetMaxDate();

            public int GetRecordsCount() => repository.GetRecordsCount();

            public IEnumerable<IEntityKey> ReadRecords() => repository.ReadAll();

            public void SaveRecords(IEnumerable<ITimestampSource> records) => repository.InsertRecords(records.Cast<Entity>());

            public void UpdateRecords(IEnumerable<ITimestampSource> records) => repository.UpdateRecords(records.Cast<Entity>());

            public void DeleteRecords(IEnumerable<IEntityKey> records) => repository.DeleteRecords(records.Cast<EntityKey>());

            public int CountSince(DateTime since) => repository.CountSince(since);

            public IEnumerable<ITimestampSource> QueryRecords(DateTime dateTime, int offset, int count) => repository.ReadPage(dateTime, offset, count);
        }

        private class DatabaseSource : IFrameSource
        {
            public DatabaseSource(ILocalDatabase database)
            {
                Database = database;
            }

            public ILocalDatabase Database { get; }

            public bool IsRunning() => Database.IsConnected();

            public bool Resume() => Database.Open();

            public void Pause() => Database.Close();

            public void Dispose() => Database.Dispose();
        }

        private class EngineLog : SerializationMarkers.ILogger
        {
            public void LogInfo(string message) => AppEnvironment.LogHelper.Logger.Info(message);

            public void LogDebug(string message) => AppEnvironment.LogHelper.Logger.Debug(message);

            public void LogError(string message) => AppEnvironment.LogHelper.Logger.Error(message);

            public void LogException(Exception exception, string message) => AppEnvironment.LogHelper.Logger.Error(exception, message);
        }
    }

    /// <summary>
    /// Binary form of the group id lists stored with a car.
    /// </summary>
    internal static class BinarySerializer
    {
        public static void Serialize(Stream stream, object value) => new BinaryFormatter().Serialize(stream, value);

        public static T Deserialize<T>(Stream stream) => (T)new BinaryFormatter().Deserialize(stream);
    }
}
