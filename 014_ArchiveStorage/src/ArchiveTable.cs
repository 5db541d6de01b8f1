using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ArchiveCommon;
using FirebirdSql.Data.FirebirdClient;
using Gardalor.Archiving;

namespace ArchiveStorage
{
    /// <summary>
    /// An event record as a table of one of the Firebird event databases: creates the table, writes a
    /// record through a prepared INSERT and reads records back through a SELECT built from query
    /// options (conditions of one group are alternatives, the groups must all hold).
    /// </summary>
    public class ArchiveTable : EventRecord
    {
        public ArchiveTable(Guid dbGuid, Guid srcId, string name) : base(dbGuid, name)
        {
            SrcId = srcId;
            LogicDriveId = srcId;
        }

        /// <summary>The database (logical drive part) the table lives in.</summary>
        public Guid SrcId { get; }

        /// <summary>The file of one event database: &lt;folder&gt;/&lt;instance&gt;_&lt;id&gt;.fdb.</summary>
        public static string GetDbFilePath(string folder, Guid dbId, string instanceName)
        {
            return Path.Combine(folder, instanceName + "_" + dbId.ToString("N") + ".fdb");
        }

        /// <summary>The file of an event database on a logical drive, in its database folder.</summary>
        public static string GetFullFilePath(string archiveBaseDirectory, Guid dbId, string instanceName)
        {
            return GetDbFilePath(Path.Combine(archiveBaseDirectory, ArchiveFileManager.DatabaseFolder), dbId, instanceName);
        }

        public static object ToDbValue(ArchiveDbDataType type, object value)
        {
            if (value == null)
                return DBNull.Value;
            switch (type)
            {
                case ArchiveDbDataType.IdxText:
                    return value is Guid guid ? guid.ToString("N") : value.ToString();
                case ArchiveDbDataType.Text:
                    return value.ToString();
                case ArchiveDbDataType.Bool:
                    return Convert.ToBoolean(value) ? (short)1 : (short)0;
                case ArchiveDbDataType.Int:
                    return Convert.ToInt32(value);
                case ArchiveDbDataType.Long:
                    return Convert.ToInt64(value);
                case ArchiveDbDataType.Double:
                    return Convert.ToDouble(value);
                default:
                    return value;
            }
        }

        public static object FromDbValue(ArchiveDbDataType type, object value)
        {
            if (value == null || value is DBNull)
                return null;
            switch (type)
            {
                case ArchiveDbDataType.IdxText:
                    return Guid.TryParseExact(value.ToString(), "N", out var guid) ? (object)guid : value.ToString();
                case ArchiveDbDataType.Time:
                    return DateTime.SpecifyKind(Convert.ToDateTime(value), DateTimeKind.Utc);
                case ArchiveDbDataType.Bool:
                    return Convert.ToInt32(value) != 0;
                default:
                    return value;
            }
        }

        private static string SqlType(ArchiveDbDataType type)
        {
            switch (type)
            {
                case ArchiveDbDataType.Time: return "TIMESTAMP";
                case ArchiveDbDataType.IdxText: return "VARCHAR(36)";
                case ArchiveDbDataType.Text: return "VARCHAR(1000)";
                case ArchiveDbDataType.Int: return "INTEGER";
                case ArchiveDbDataType.Long: return "BIGINT";
                case ArchiveDbDataType.Double: return "DOUBLE PRECISION";
                case ArchiveDbDataType.Bool: return "SMALLINT";
                default: return "BLOB SUB_TYPE 0";
            }
        }

        private string Column(int index) => "\"" + DbElementAt(index).Name + "\"";

        private IEnumerable<int> Columns() => Enumerable.Range(0, DbElementsCount());

        /// <summary>Whether a table, index or procedure of the name (the table's own by default) exists.</summary>
        public bool CheckDbTableExists(FbCommand cmd, string objectName = null)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "SELECT (SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @name) + " +
                              "(SELECT COUNT(*) FROM RDB$INDICES WHERE RDB$INDEX_NAME = @name) + " +
                              "(SELECT COUNT(*) FROM RDB$PROCEDURES WHERE RDB$PROCEDURE_NAME = @name) FROM RDB$DATABASE";
            cmd.Parameters.AddWithValue("@name", objectName ?? GetTnName());
            var found = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            cmd.Parameters.Clear();
            return found;
        }

        /// <summary>Creates the table with its columns and an index on the event time.</summary>
        public void CreateDbTable(FbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "CREATE TABLE " + GetTnName() + " (" +
                              string.Join(", ", Columns().Select(i => Column(i) + " " + SqlType(DbElementAt(i).Type))) + ")";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "CREATE INDEX " + IndexName("T") + " ON " + GetTnName() + " (" + Column(0) + ")";
            cmd.ExecuteNonQuery();
        }

        private string IndexName(string suffix)
        {
            var name = GetTnName();
            return (name.Length > 28 ? name.Substring(0, 28) : name) + "_" + suffix;
        }

        public void ClearParameters(FbCommand cmd)
        {
            cmd.Parameters.Clear();
        }

        /// <summary>Prepares the command as the INSERT of one record, a parameter per column.</summary>
        public void ReserveParametrs(FbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO " + GetTnName() + " (" + string.Join(", ", Columns().Select(Column)) + ") VALUES (" +
                              string.Join(", ", Columns().Select(i => "@p" + i)) + ")";
            foreach (var i in Columns())
                cmd.Parameters.Add(new FbParameter("@p" + i, DBNull.Value));
        }

        /// <summary>Writes this record through a command prepared by ReserveParametrs.</summary>
        public void UpdateParametrs(FbCommand cmd)
        {
            foreach (var i in Columns())
                cmd.Parameters[i].Value = ToDbValue(DbElementAt(i).Type, DbElementAt(i).Value);
            cmd.ExecuteNonQuery();
        }

        public FbDataReader SelectWithOptionalFieldsAsCursor(FbCommand cmd, RawQueryOptions options)
        {
            return SelectAsCursor(cmd, options);
        }

        /// <summary>Selects this table's columns by the options: conditions, order, limit and offset.</summary>
        public FbDataReader SelectAsCursor(FbCommand cmd, RawQueryOptions options)
        {
            cmd.Parameters.Clear();
            var sql = new StringBuilder("SELECT ");
            if (options?.Limit != null)
                sql.Append("FIRST ").Append(options.Limit.Value).Append(' ');
            if (options?.Offset != null)
                sql.Append("SKIP ").Append(options.Offset.Value).Append(' ');
            sql.Append(string.Join(", ", Columns().Select(Column))).Append(" FROM ").Append(GetTnName());

            var groups = new List<string>();
            var parameter = 0;
            foreach (var group in options?.Comparisons ?? new List<List<RawQueryOptionsItem>>())
            {
                var alternatives = new List<string>();
                foreach (var item in group)
                {
                    var type = DbElementAt(item.ColIndex).Type;
                    if (item.DbDataComparisonTypes == ArchiveDbDataComparisonTypes.InRangeInclusive && item.Data is object[] range && range.Length == 2)
                    {
                        alternatives.Add(Column(item.ColIndex) + " BETWEEN @w" + parameter + " AND @w" + (parameter + 1));
                        cmd.Parameters.AddWithValue("@w" + parameter++, ToDbValue(type, range[0]));
                        cmd.Parameters.AddWithValue("@w" + parameter++, ToDbValue(type, range[1]));
                        continue;
                    }
                    if (item.DbDataComparisonTypes == ArchiveDbDataComparisonTypes.BetweenExclusive && item.Data is Tuple<object, object> bounds)
                    {
                        alternatives.Add("(" + Column(item.ColIndex) + " > @w" + parameter + " AND " + Column(item.ColIndex) + " < @w" + (parameter + 1) + ")");
                        cmd.Parameters.AddWithValue("@w" + parameter++, ToDbValue(type, bounds.Item1));
                        cmd.Parameters.AddWithValue("@w" + parameter++, ToDbValue(type, bounds.Item2));
                        continue;
                    }
                    alternatives.Add(Column(item.ColIndex) + " " + item.DbDataComparisonTypesString + " @w" + parameter);
                    cmd.Parameters.AddWithValue("@w" + parameter++, ToDbValue(type, item.Data));
                }
                if (alternatives.Count > 0)
                    groups.Add("(" + string.Join(" OR ", alternatives) + ")");
            }
            if (groups.Count > 0)
                sql.Append(" WHERE ").Append(string.Join(" AND ", groups));
            if (options != null && options.OrderByMap.Count > 0)
                sql.Append(" ORDER BY ").Append(string.Join(", ", options.OrderByMap.Select(o => Column(o.Key) + (o.Value ? " ASC" : " DESC"))));
            cmd.CommandText = sql.ToString();
            return cmd.ExecuteReader();
        }

        /// <summary>Reads the reader's next row into this record's values; false at the end.</summary>
        public bool ReadNextRow(FbDataReader reader)
        {
            if (!reader.Read())
                return false;
            foreach (var i in Columns())
                DbElementAt(i).Value = FromDbValue(DbElementAt(i).Type, reader.GetValue(i));
            return true;
        }
    }
}
