/*
 * Stores and loads person groups in the Firebird table named by DbTableNames.GetGroupsTableName().
 * Each batch method opens its own connection and transaction, and runs every group through one
 * shared FbCommand. It commits only after the last row, so an exception part-way leaves the whole
 * batch uncommitted. InsertGroup and UpdateGroup bind the same eight parameters and stamp each row
 * with DateTime.UtcNow.ToBinary(). They clear the parameters after executing so the shared command
 * is empty for the next group. GetGroups reads every row by column ordinal.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage
{
    /// <summary>
    /// Work with persons groups in database
    /// </summary>
    class FaceGroupRepository
    {
        /// <summary>
        /// Used to open a new connection on every public call; the repository keeps no connection
        /// open between calls.
        /// </summary>
        private readonly FirebirdConnectionFactory _connection;
        /// <summary>
        /// Size given to the Name and ExternalSysId VarChar parameters, while ExternalId always
        /// uses a fixed size of 36.
        /// </summary>
        private readonly int _dynamicColumnsMaximumLength;

        public FaceGroupRepository(FirebirdConnectionFactory connection, int dynamicColumnsMaximumLength)
        {
            _connection = connection;
            _dynamicColumnsMaximumLength = dynamicColumnsMaximumLength;
        }

        /// <summary>
        /// Add groups in databse
        /// </summary>
        /// <param name="groups">Person groups</param>
        /// <returns></returns>
        public bool AddGroups(List<FaceGroup> groups)
        {
            using (var connection = _connection.OpenConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    // The command starts with empty text and InsertGroup fills it per group;
                    // binding it to the transaction makes every insert part of the same commit.
                    using (var cmd = new FbCommand(string.Empty, connection, transaction))
                    {
                        foreach (var group in groups)
                        {
                            InsertGroup(group, cmd);
                        }
                    }

                    // Reached only if every insert succeeded, so an exception from the third of
                    // three groups leaves the first two uncommitted as well.
                    transaction.Commit();
                }
            }

            // True whenever the method returns, since failures surface only as exceptions; an
            // empty list still opens a connection, commits nothing and returns true.
            return true;
        }

        /// <summary>
        /// Remove groups from db
        /// </summary>
        /// <param name="groups">Id of groups to remove</param>
        /// <returns></returns>
        public bool RemoveGroups(List<Guid> groups)
        {
            using (var connection = _connection.OpenConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var cmd = new FbCommand(string.Empty, connection, transaction))
                    {
                        foreach (var grId in groups)
                        {
                            cmd.CommandText = "DELETE FROM " + DbTableNames.GetGroupsTableName() + " WHERE id=@Id";
                            // Clearing before adding keeps exactly one @Id on the reused command;
                            // without it the second pass would carry two parameters of that name.
                            cmd.Parameters.Clear();
                            var param = new FbParameter("@Id", FbDbType.Guid) { Value = grId };
                            cmd.Parameters.Add(param);
                            // An id with no matching row affects zero rows without an error, so
                            // unknown ids pass silently.
                            cmd.ExecuteNonQuery();
                        }
                    }

                    transaction.Commit();
                }
            }

            return true;
        }

        /// <summary>
        /// Load all groups from base
        /// </summary>
        /// <returns></returns>
        public List<FaceGroup> GetGroups()
        {
            var groups = new List<FaceGroup>();
            // SELECT * yields columns in table order, and the ordinal reads below depend on that
            // order rather than on column names.
            var sqlCommand = "SELECT * FROM " + DbTableNames.GetGroupsTableName();
            using (var connection = _connection.OpenConnection())
            {
                using (var cmd = new FbCommand(sqlCommand, connection))
                {
                    using (var data = cmd.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            // Ordinals 0 to 4 are taken as id, name, color, alarm flag and
                            // external id; ordinal 6 is never read and 7 is the external system
                            // id.
                            var id = data.GetGuid(0);
                            var name = data.GetString(1);
                            var color = data.GetInt32(2);
                            var intercept = data.GetBoolean(3);
                            var externalId = data.GetString(4);
                            var externalSysId = data.GetString(7);
                            var group = new FaceGroup(id, externalId, name, color, intercept, externalSysId);
                            var modificationDateTimeUtc = data.GetDateTime(5);
                            // SpecifyKind changes only the Kind and not the clock value, so a
                            // stored 12:00 comes back as 12:00 UTC.
                            group.ModificationTimeUtc = DateTime.SpecifyKind(modificationDateTimeUtc, DateTimeKind.Utc);
                            groups.Add(group);
                        }
                    }
                }
            }

            return groups;
        }

        /// <summary>
        /// Update person groups in base
        /// </summary>
        /// <param name="groups">Person groups</param>
        /// <returns></returns>
        public bool UpdateGroups(List<FaceGroup> groups)
        {
            using (var connection = _connection.OpenConnection())
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var cmd = new FbCommand(string.Empty, connection, transaction))
                    {
                        foreach (var group in groups)
                        {
                            UpdateGroup(group, cmd);
                        }
                    }

                    // The commit covers every update in the list; an id matching no row updates
                    // nothing and does not throw.
                    transaction.Commit();
                }
            }

            return true;
        }

        /// <summary>
        /// Runs one INSERT on the caller's command, which must already be tied to an open
        /// connection and transaction and carry no parameters. If ExecuteNonQuery throws, the clear
        /// below is skipped and the caller's commit is never reached.
        /// </summary>
        private void InsertGroup(FaceGroup group, FirebirdSql.Data.FirebirdClient.FbCommand command)
        {
            command.CommandText =
                "INSERT INTO " + DbTableNames.GetGroupsTableName() + "(ID, NAME, COLOR, ISALARM, EXTERNALID, MODIFICATIONTIME, TIMESTMP, EXTERNALSYSID) VALUES (@Id, @Name, @Color, @Alarm, @ExternalId, @ModificationTime, @Timestmp, @ExternalSysId);";
            FbParameter param = new FbParameter("@Id", FbDbType.Guid) { Value = group.Id };
            command.Parameters.Add(param);
            param = new FbParameter("@Name", FbDbType.VarChar, _dynamicColumnsMaximumLength) { Value = group.Name };
            command.Parameters.Add(param);
            param = new FbParameter("@Color", FbDbType.Integer) { Value = group.Color };
            command.Parameters.Add(param);
            param = new FbParameter("@Alarm", FbDbType.Boolean) { Value = group.Intercept };
            command.Parameters.Add(param);
            param = new FbParameter("@ExternalId", FbDbType.VarChar, 36) { Value = group.ExternalId };
            command.Parameters.Add(param);
            param = new FbParameter("@ModificationTime", FbDbType.TimeStamp) { Value = group.ModificationTimeUtc };
            command.Parameters.Add(param);
            // The write time is stored, not ModificationTimeUtc. ToBinary packs the ticks and a
            // Kind flag into one long, and every UtcNow value carries the same flag, so a later
            // write always yields a larger number.
            param = new FbParameter("@Timestmp", FbDbType.BigInt) { Value = DateTime.UtcNow.ToBinary() };
            command.Parameters.Add(param);
            param = new FbParameter("@ExternalSysId", FbDbType.VarChar, _dynamicColumnsMaximumLength) { Value = group.ExternalSysId };
            command.Parameters.Add(param);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        /// <summary>
        /// Same eight parameters as InsertGroup, matched on id; every other column is overwritten
        /// and the timestamp becomes the current write time.
        /// </summary>
        private void UpdateGroup(FaceGroup group, FbCommand command)
        {
            command.CommandText = "UPDATE " + DbTableNames.GetGroupsTableName() + " SET name=@Name, color=@Color, isalarm=@Alarm, externalid=@ExternalId, modificationtime=@ModificationTime, timestmp=@Timestmp, externalsysid=@ExternalSysId WHERE id=@Id";
            FbParameter param = new FbParameter("@Id", FbDbType.Guid) { Value = group.Id };
            command.Parameters.Add(param);
            param = new FbParameter("@Name", FbDbType.VarChar, _dynamicColumnsMaximumLength) { Value = group.Name };
            command.Parameters.Add(param);
            param = new FbParameter("@Color", FbDbType.Integer) { Value = group.Color };
            command.Parameters.Add(param);
            param = new FbParameter("@Alarm", FbDbType.Boolean) { Value = group.Intercept };
            command.Parameters.Add(param);
            param = new FbParameter("@ExternalId", FbDbType.VarChar, 36) { Value = group.ExternalId };
            command.Parameters.Add(param);
            param = new FbParameter("@ModificationTime", FbDbType.TimeStamp) { Value = group.ModificationTimeUtc };
            command.Parameters.Add(param);
            param = new FbParameter("@Timestmp", FbDbType.BigInt) { Value = DateTime.UtcNow.ToBinary() };
            command.Parameters.Add(param);
            param = new FbParameter("@ExternalSysId", FbDbType.VarChar, _dynamicColumnsMaximumLength) { Value = group.ExternalSysId };
            command.Parameters.Add(param);
            command.ExecuteNonQuery();
            // Leaves the shared command empty so the next group can add the same parameter names
            // again.
            command.Parameters.Clear();
        }
    }
}
