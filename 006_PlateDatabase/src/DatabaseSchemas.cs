/*
 * Defines the column names and Firebird column definitions for the car, group and car-to-group
 * link tables, plus per-table lists of field names. Everything lives in static read-only fields,
 * and the public methods return those fields. Callers get table layouts through the three column
 * maps and get the field list for a table name through TableSchemas. Because static fields
 * initialize in textual order, the field lists have to be declared before the map that refers to
 * them.
 */
using System.Collections.Generic;

namespace PlateDatabase
{
    internal static class DatabaseSchemas
    {
        /// <summary>
        /// Maps each car column to its type and constraint text. The timestmp default is
        /// DateTime.MinValue.ToBinary(), which is 0. The modificationtime default is formatted from
        /// DateTime.UtcNow once, when this class's static fields initialize. So it is fixed at
        /// first use of the class, not at insert time.
        /// </summary>
        static readonly Dictionary<string, string> _carColumns = new Dictionary<string, string>
        {
            {"id", "CHAR(16) CHARACTER SET OCTETS NOT NULL PRIMARY KEY"},
            {"userid", "BIGINT NOT NULL"},
            {"plate", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"formatplate", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"lastname", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"firstname", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"patronymic", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"companyname", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"job", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"phone", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"additionalinfo", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"carvincode", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"carbrand", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"color", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"groups", "BLOB"},
            {"timestmp", $"BIGINT DEFAULT {System.DateTime.MinValue.ToBinary()} NOT NULL"},
            {"externalid", "VARCHAR(36) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"modificationtime", $"TIMESTAMP DEFAULT '{System.DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}' NOT NULL"},
            {"externalsysid", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"externalownerid", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"}
        };

        /// <summary>
        /// The group table's timestmp and modificationtime defaults are built the same way as the
        /// car table's, so they are also fixed when the class is first used.
        /// </summary>
        static readonly Dictionary<string, string> _groupColumns = new Dictionary<string, string>
        {
            {"id", "CHAR(16) CHARACTER SET OCTETS NOT NULL PRIMARY KEY"},
            {"name", "VARCHAR(64) CHARACTER SET UTF8"},
            {"color", "INTEGER NOT NULL"},
            {"isalarm", "INTEGER NOT NULL"},
            {"isbarrier", "INTEGER NOT NULL"},
            {"timestmp", $"BIGINT DEFAULT {System.DateTime.MinValue.ToBinary()} NOT NULL"},
            {"externalid", "VARCHAR(36) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"},
            {"modificationtime", $"TIMESTAMP DEFAULT '{System.DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}' NOT NULL"},
            {"externalsysid", "VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"}
        };


        /// <summary>
        /// No primary key is declared here. The key fields for this table are listed separately in
        /// _carGroupKeyFields.
        /// </summary>
        static readonly Dictionary<string, string> _carGroupColumns = new Dictionary<string, string>
        {
            {"car_id", "CHAR(16) CHARACTER SET OCTETS NOT NULL"},
            {"group_id", "CHAR(16) CHARACTER SET OCTETS NOT NULL"},
            {"timestmp", $"BIGINT DEFAULT {System.DateTime.MinValue.ToBinary()} NOT NULL"}
        };
        #region Properties
        /// <summary>
        /// These accessors return the shared static instance, not a copy, so any change a caller
        /// makes is seen by every other caller.
        /// </summary>
        public static Dictionary<string, string> CarColumns() { return _carColumns; }
        public static Dictionary<string, string> GroupColumns() { return _groupColumns; }
        public static Dictionary<string, string> CarGroupColumns() { return _carGroupColumns; }
        static readonly List<string> _carSearchFields = new List<string> { "plate", "lastname", "firstname", "patronymic", "additionalinfo", "carvincode", "carbrand", "color", "timestmp" };
        static readonly List<string> _timestampFields = new List<string> { "timestmp" };
        static readonly List<string> _carGroupKeyFields = new List<string> { "car_id", "group_id", "timestmp" };
        #endregion

        /// <summary>
        /// This map calls the list accessors during static initialization. It only works because
        /// the three lists above are declared first; placed above them, it would store null lists.
        /// GROUPS maps to the timestamp-only list.
        /// </summary>
        static readonly Dictionary<string, List<string>> _tableSchemas = new Dictionary<string, List<string>>
        {
            {"CARS", CarSearchFields()},
            {"GROUPS", TimestampFields()},
            {"C_X_G", CarGroupKeyFields()}
        };
        public static List<string> CarSearchFields() { return _carSearchFields; }
        public static List<string> TimestampFields() { return _timestampFields; }
        public static List<string> CarGroupKeyFields() { return _carGroupKeyFields; }
        public static Dictionary<string, List<string>> TableSchemas() { return _tableSchemas; }
    }
}
