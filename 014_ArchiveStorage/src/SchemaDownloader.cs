/*
 * Adds an integer DIRECTION column to the Firebird table PLATES when it is missing.
 * EnsurePlatesSchema acts only for a table named plates and keeps a per-source status in
 * ErrorSteps under a lock. While that status is pending it calls PerformTableUpdate. A failed
 * update leaves it pending so the next call retries, and a success makes later calls for that
 * source return true without touching the database.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using ArchiveCommon;

namespace ArchiveStorage
{
    public class PlatesSchemaUpdater
    {
     
        /// <summary>
        /// Returns true for any other table name and once the update has succeeded for sourceId;
        /// otherwise returns the result of PerformTableUpdate.
        /// </summary>
        public bool EnsurePlatesSchema(ArchiveTable eventSource, FirebirdSql.Data.FirebirdClient.FbConnection dbConnection, Guid sourceId)
        {
            if (eventSource.GetName() == "plates")
            {
                lock (_eventServersLock)
                {
                    var b = false;
                    if (ErrorSteps.ContainsKey(sourceId))
                    {
                        var searchErrorStep = ErrorSteps[sourceId].FindIndex(x => x.TableName == eventSource.GetName());
                        if (ErrorSteps[sourceId][searchErrorStep].IsPending)
                        {
                            b = true;
                        }
                    }
                    else
                    {
                        // The first call for a source creates its status as pending, so the update
                        // runs at once.
                        ErrorSteps.Add(sourceId, new List<TableFieldStatus> { new TableFieldStatus { IsPending = true, TableName = eventSource.GetName() } });
                        b = true;
                    }

                    if (b)
                    {
                        var  rr = PerformTableUpdate(dbConnection);
                       
                        // The status follows the result: false keeps it pending for a retry.
                        ErrorSteps[sourceId].Find(x => x.TableName == eventSource.GetName()).IsPending = !rr;
                        return rr;
                    }
                }
            }
            return true;
        }

        bool  PerformTableUpdate(FirebirdSql.Data.FirebirdClient.FbConnection dbConnection)
        {
            try
            {
                using var cmd = new FirebirdSql.Data.FirebirdClient.FbCommand("", dbConnection);
                // Reads Firebird's system table of relation fields, so a row comes back only if
                // PLATES already has a DIRECTION field.
                cmd.CommandText = @"SELECT RDB$RELATION_FIELDS.RDB$FIELD_NAME FROM RDB$RELATION_FIELDS WHERE RDB$RELATION_FIELDS.RDB$RELATION_NAME = @plates AND RDB$RELATION_FIELDS.RDB$FIELD_NAME = @dir";
                cmd.Parameters.AddWithValue("@plates", "PLATES");
                cmd.Parameters.AddWithValue("@dir", "DIRECTION");
                using var task = dbConnection.BeginTransaction();
                cmd.Transaction = task;
                bool found;
                using (var rd = cmd.ExecuteReader())
                    found = rd.Read();
                // The three DDL statements share one transaction, committed only after all
                // succeed; when the column already exists nothing is committed and true is
                // returned.
                if (found == false)
                {
                    LogManager.Logger("ErrorAutoVPRS").Info($"Began to add a new field to the table: Direction");
                    //add column
                    cmd.CommandText = @"ALTER TABLE plates add direction integer";
                    cmd.ExecuteNonQuery();
                    //Change column position
                    cmd.CommandText = @"ALTER TABLE plates ALTER direction POSITION 21";
                    cmd.ExecuteNonQuery();
                    //Adding a field to an index
                    cmd.CommandText = @"CREATE INDEX IA4BB77D2C14F4A873BE2B0A1D2BD7D ON plates COMPUTED BY (direction)";
                    cmd.ExecuteNonQuery();
                    task.Commit();

                    LogManager.Logger("ErrorAutoVPRS").Info($"A new field has been added to the table: Direction");
                }
            }
            catch (Exception e)
            {
                // Any exception, from the query or the DDL, is logged as a warning and reported as
                // false.
                LogManager.Logger("ErrorAutoVPRS").Warn(e, " Failed to update the Table of Database of Autonomyners");   
                return false;
            }
            return true;
        }
        /// <summary>
        /// Per source id, the tables and whether their update is still pending.
        /// </summary>
        private readonly Dictionary<Guid, List<TableFieldStatus>> ErrorSteps = new Dictionary<Guid, List<TableFieldStatus>>();
        /// <summary>
        /// Guards ErrorSteps and serializes the schema updates.
        /// </summary>
        private readonly Object _eventServersLock = new Object();
    }



    /// <summary>
    /// Когда происходит ошибка дополнения данных в базу - настройка возвращается на заново
    /// </summary>
    public class TableFieldStatus
    {
        /// <summary>
        /// Matched against the ArchiveTable name in EnsurePlatesSchema.
        /// </summary>
        public string TableName;
        /// <summary>
        /// True while the table update has not yet succeeded.
        /// </summary>
        public bool IsPending;
    }
}
