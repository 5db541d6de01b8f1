/*
 * Defines the schema of a Firebird store of persons and groups: three table names, a map per table
 * from column name to its SQL type clause, and a list per table of columns used for searching.
 * TableColumnMap ties each table name to its search list. Every getter returns the single static
 * instance held in a field rather than a copy, so any caller that adds to or removes from a
 * returned dictionary or list changes it for all other callers.
 */
using System;
using System.Collections.Generic;

namespace FaceStorage {

internal static class DbTableNames
    {

    /// <summary>
    /// The names are plain uppercase literals. TableColumnMap and TableFactoryProvider use them as
    /// dictionary keys, so under the default string comparer a lookup with different letter case
    /// will not match.
    /// </summary>
    public static string GetPersonsTableName()
            {
            return "PERSONS";
            }

        public static string GetGroupsTableName()
            {

            return "GROUPS";

            }

        public static string GetPersonGroupTableName()
                {

                return "P_X_G";

                }

        /// <summary>
        /// Column clauses are built once, when the type is first initialized. The timestmp default
        /// is DateTime.MinValue.ToBinary(), which is 0. The two TIMESTAMP defaults embed
        /// DateTime.UtcNow as a literal with millisecond precision, so that literal stays fixed at
        /// the moment of type initialization for the life of the process rather than following each
        /// insert.
        /// </summary>
        private static readonly Dictionary<string,string> PersonColumns =
            new Dictionary<string,string>
                {

                {
                "timestmp",$"BIGINT DEFAULT {DateTime.MinValue.ToBinary()} NOT NULL"
                },

                {
                "id","CHAR(16) CHARACTER SET OCTETS NOT NULL PRIMARY KEY"
                },

                {
                "userid","BIGINT NOT NULL"
                },

                {
                "lastname","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "firstname","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "patronymic","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "companyname","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "job","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "phone","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "additionalinfo","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "groups","BLOB"
                },

                {
                "patterns","BLOB"
                },

                {
                "fir","BLOB"
                },

                {
                "portrait","BLOB"
                },

                {
                "externalid","VARCHAR(36) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "modificationtime",$"TIMESTAMP DEFAULT '{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}' NOT NULL"
                },

                {
                "externalsysid","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "creationtime",$"TIMESTAMP DEFAULT '{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}' NOT NULL"
                }

                };

        /// <summary>
        /// Group rows carry their own 16-octet id, the byte size of a Guid, and share the timestmp
        /// and modificationtime default rules used for persons. Unlike most text columns here, name
        /// declares no collation, so comparisons on it follow the database default instead of case-
        /// and accent-insensitive matching.
        /// </summary>
        private static readonly Dictionary<string,string> GroupColumns =
            new Dictionary<string,string>
                {

                {
                "id","CHAR(16) CHARACTER SET OCTETS NOT NULL PRIMARY KEY"
                },

                {
                "name","VARCHAR(64) CHARACTER SET UTF8"
                },

                {
                "color","INTEGER NOT NULL"
                },

                {
                "isalarm","INTEGER NOT NULL"
                },

                {
                "externalid","VARCHAR(36) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                },

                {
                "modificationtime",$"TIMESTAMP DEFAULT '{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}' NOT NULL"
                },

                {
                "timestmp",$"BIGINT DEFAULT {DateTime.MinValue.ToBinary()} NOT NULL"
                },

                {
                "externalsysid","VARCHAR(64) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI"
                }

                };

        /// <summary>
        /// Link table between persons and groups, with one row per pairing of two 16-octet ids. No
        /// key or uniqueness is declared in these definitions, so they alone do not reject
        /// duplicate pairs.
        /// </summary>
        private static readonly Dictionary<string,string> PersonGroupColumns =
            new Dictionary<string,string>
                {

                {
                "person_id","CHAR(16) CHARACTER SET OCTETS NOT NULL"
                },

                {
                "group_id","CHAR(16) CHARACTER SET OCTETS NOT NULL"
                },

                {
                "timestmp",$"BIGINT DEFAULT {DateTime.MinValue.ToBinary()} NOT NULL"
                }

                };

        /// <summary>
        /// Search columns are the subset of each table's columns listed for lookups, and every
        /// table's list includes timestmp.
        /// </summary>
        private static readonly List<string> PersonSearchColumns =
            new List<string> {

            "lastname","firstname","patronymic","additionalinfo",

            "timestmp"

            };

    private static readonly List<string> GroupSearchColumns =
        new List<string> {"timestmp"};

    private static readonly List<string> PersonGroupSearchColumns =
        new List<string> {"person_id","group_id"

            ,

            "timestmp"

            };

    public static Dictionary<string,string> GetPersonColumns()
            {

            return PersonColumns;

            }

    public static Dictionary<string,string> GetGroupColumns()
            {

            return GroupColumns;

            }

    public static Dictionary<string,string> GetPersonGroupColumns()
            {

            return PersonGroupColumns;

            }

    public static List<string> GetPersonSearchColumns()
            {

            return PersonSearchColumns;

            }

    public static List<string> GetGroupSearchColumns()
            {

            return GroupSearchColumns;

            }

    public static List<string> GetPersonGroupSearchColumns()
            {

            return PersonGroupSearchColumns;

            }

    /// <summary>
    /// Static fields initialize in textual order, so this map must stay below the three search
    /// lists. If it were placed above them, the getters would still return null and the map would
    /// hold null values.
    /// </summary>
    private static readonly Dictionary<string,List<string>> TableColumnMap =
        new Dictionary<string,List<string>>
                {

                {GetPersonsTableName(),GetPersonSearchColumns()},

                {GetGroupsTableName(),GetGroupSearchColumns()},

                {GetPersonGroupTableName(),GetPersonGroupSearchColumns()}

                };

    public static Dictionary<string,List<string>> GetTableColumnMap()
            {

            return TableColumnMap;

            }
        }

}
