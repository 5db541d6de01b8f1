/*
 * Runs the shared SQL for one Firebird table, while each subclass supplies the table and date
 * column names, the select list, and how rows map to entities and entities to commands. Dates are
 * stored as the long produced by DateTime.ToBinary. GetMaxDate and ToUtcDateTime decode that long,
 * and CountSince and ReadPage filter on it. Each batch write runs every command of the batch
 * inside one transaction that is committed at the end.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;
using Replication;

namespace PlateDatabase
{
    internal abstract class FirebirdRepository : RepositoryBase
    {
        private readonly FirebirdConnection _connection;

        protected abstract string TableName { get; }
        protected abstract string DateColumnName { get; }
        protected abstract string SelectColumns { get; }

        /// <summary>
        /// Must set the command text, because ReadAll creates the command with an empty string.
        /// </summary>
        protected abstract void PrepareReadCommand(FbCommand command);

        protected abstract EntityKey MapEntity(FbDataReader dataReader);
        /// <summary>
        /// The Set*Parameters methods must also set the command text, since the batch methods
        /// create each command with an empty string.
        /// </summary>
        protected abstract void SetInsertParameters(Entity entity, FbCommand command);
        protected abstract void SetUpdateParameters(Entity entity, FbCommand command);
        protected abstract void SetDeleteParameters(EntityKey key, FbCommand command);
        protected abstract Entity MapCarRecord(FbDataReader reader);
        
        protected FirebirdRepository(FirebirdConnection connection)
        {
            _connection = connection;
        }

        private FbConnection GetConnection()
        {
            return _connection.GetOpenConnection();
        }
        
        public DateTime GetMaxDate()
        {
            using (var cmd = new FbCommand("SELECT MAX(" + DateColumnName + ") FROM " + TableName, GetConnection()))
            {
                var result = cmd.ExecuteScalar();
                // MAX over an empty table yields NULL, which is reported as DateTime.MinValue.
                // CountSince and ReadPage treat that value as "no date filter".
                if (result is DBNull)
                    return DateTime.MinValue;
                // The cast assumes the column holds a 64-bit integer written by ToBinary.
                return ToUtcDateTime((long)result);
            }
        }

        /// <summary>
        /// Counts every row, with no date filter, unlike CountSince.
        /// </summary>
        public int GetRecordsCount()
        {
            using (var cmd = new FbCommand("SELECT COUNT(*) FROM " + TableName, GetConnection()))
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public IEnumerable<EntityKey> ReadAll()
        {
            var result = new List<EntityKey>();

            using (var cmd = new FbCommand(string.Empty, GetConnection()))
            {
                PrepareReadCommand(cmd);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var group = MapEntity(reader);
                        result.Add(group);
                    }
                }
            }
            return result;
        }

        public void InsertRecords(IEnumerable<Entity> records)
        {
            // One transaction covers the whole batch, so if any insert throws, Commit is never
            // reached. An empty sequence still begins and commits a transaction.
            using (var transaction = GetConnection().BeginTransaction())
            {
                foreach (var record in records)
                {
                    using (var cmd = new FbCommand(string.Empty, GetConnection(), transaction))
                    {
                        SetInsertParameters(record, cmd);
                        cmd.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }
        
        /// <summary>
        /// Same single-transaction pattern as InsertRecords, with SetUpdateParameters supplying
        /// each command.
        /// </summary>
        public void UpdateRecords(IEnumerable<Entity> records)
        {
            using (FbTransaction transaction = GetConnection().BeginTransaction())
            {
                foreach (Entity record in records)
                {
                    using (FbCommand cmd = new FbCommand(string.Empty, GetConnection(), transaction))
                    {
                        SetUpdateParameters(record, cmd);
                        cmd.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }
        
        /// <summary>
        /// Same pattern again, with SetDeleteParameters building one command per key.
        /// </summary>
        public void DeleteRecords(IEnumerable<EntityKey> keys)
        {
            using (var transaction = GetConnection().BeginTransaction())
            {
                foreach (var key in keys)
                {
                    using (var cmd = new FbCommand(string.Empty, GetConnection(), transaction))
                    {
                        SetDeleteParameters(key, cmd);
                        cmd.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }
        
        public int CountSince(DateTime dateTime)
        {
            var query = "SELECT count(*) FROM " + TableName;

            // DateTime.MinValue, for example from GetMaxDate on an empty table, counts every row.
            if (dateTime > DateTime.MinValue)
            {
                query += $" WHERE {DateColumnName} >= {dateTime.ToBinary()}";
            }

            using (var cmd = new FbCommand(query, GetConnection()))
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Pages by position in date order. For example, offset 100 and count 50 build FIRST 50
        /// SKIP 100 and return the 101st to 150th matching rows.
        /// </summary>
        public IEnumerable<Entity> ReadPage(DateTime fromDateUtc, int offset, int count)
        {
            var query = $"SELECT FIRST {count} SKIP {offset} {SelectColumns} " 
                      + "FROM " + TableName;
            if (fromDateUtc > DateTime.MinValue)
            {
                query += $" WHERE {DateColumnName} >= {fromDateUtc.ToBinary()}";
            }
            // ORDER BY is appended after the optional WHERE, which is the order SQL requires.
            query += " ORDER BY "+DateColumnName;
            
            var result = new List<Entity>();

            using (var cmd = new FbCommand(query, GetConnection()))
            {
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var car = MapCarRecord(reader);
                        result.Add(car);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// FromBinary restores the value, then the kind is forced to Utc regardless of the kind
        /// encoded in the long.
        /// </summary>
        protected static DateTime ToUtcDateTime(long binary)
        {
            return DateTime.SpecifyKind(DateTime.FromBinary(binary), DateTimeKind.Utc);
        }
    }
}
