/*
 * Lists three tables, GROUPS, CARS and C_X_G, each with a number. It builds a table mapper for a
 * table name by looking up a factory that takes the Firebird connection.
 */
using System.Collections.Generic;
using Replication;

namespace PlateDatabase
{
    internal class TableSetProvider : IRemoteDatabase
    {
        public IEnumerable<TableDescriptor> GetTables()
        {
            return new List<TableDescriptor>
            {
                new TableDescriptor("GROUPS", 0),
                new TableDescriptor("CARS", 1),
                new TableDescriptor("C_X_G", 2)
            };
        }

        readonly Dictionary<string, System.Func<FirebirdConnection, RepositoryBase>> _factories = new Dictionary<string, System.Func<FirebirdConnection, RepositoryBase>>
        {
            {"GROUPS", databaseConnection => { return new GroupMapper(databaseConnection); } },
            {"CARS", databaseConnection => { return new CarMapper(databaseConnection); } },
            {"C_X_G", databaseConnection => { return new CarGroupLinkMapper(databaseConnection); } }
        };

        /// <summary>
        /// The database must be a FirebirdConnection or the cast throws. A name outside the three
        /// keys throws KeyNotFoundException. Lookup is case-sensitive, and each call creates a new
        /// mapper.
        /// </summary>
        public RepositoryBase CreateTable(string tableName, ILocalDatabase database)
        {
            var connection = (FirebirdConnection)database;
            return _factories[tableName](connection);
        }
    }
}
