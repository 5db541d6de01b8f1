/*
 * Creates or upgrades a Firebird database that holds car records, car groups and a table linking
 * cars to groups, and does the reads and writes on them. EnsureDatabase is the entry point. It
 * keeps an existing database, or else copies a template file, or else creates an empty one. Then,
 * for each of the three tables, it either creates the table with its indexes (seeding three
 * default groups into a new groups table) or adds any schema columns the table lacks. The instance
 * methods share only the connector: each batch operation opens its own connection and runs all its
 * items in one transaction through one reused command, whose parameters are cleared after each
 * statement. A car's group ids are stored twice, serialized into the cars row and as one link row
 * per group, and reads rebuild group membership from the serialized list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using PlateRecognition.Common;

namespace PlateDatabase
{
    /// <summary>
    /// Holds no connection of its own. Every public or private operation opens a fresh connection
    /// through the connector, so an instance can be kept and reused across calls, as long as the
    /// connector stays valid.
    /// </summary>
    class DatabaseInitializer : IDisposable
    {
        /// <summary>
        /// The only instance state. It supplies the connection settings (path, local-file flag,
        /// template path), the connection string used to create a database, and every open
        /// connection.
        /// </summary>
        private readonly FirebirdConnector connector;

        /// <summary>
        /// Releases nothing, because no resources are held between calls. The using block in
        /// EnsureDatabase only limits the instance's scope.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Stores the connector without checking it. A null connector surfaces later, when the
        /// first method that needs settings or a connection is called.
        /// </summary>
        public DatabaseInitializer(FirebirdConnector a)
        {
            connector = a;
        }

        /// <summary>
        /// Returns false when the database cannot be made available or a missing table cannot be
        /// created. Exceptions raised while adding missing columns (AddColumns) are not caught here
        /// and reach the caller.
        /// </summary>
        public static bool EnsureDatabase(FirebirdConnector a)
        {
            using (var initializer = new DatabaseInitializer(a))
            {
                AppEnvironment.LogHelper.Logger.Debug("DB Path: " + a.GetConnectionSettings().DatabasePath);

                // Short-circuit order matters: an existing database skips both fallbacks, and a
                // successful template copy skips CreateDatabase. Only if all three return false
                // does setup stop.
                if (!initializer.DatabaseExists() &&
                    !initializer.CopyTemplateDatabase() &&
                    !initializer.CreateDatabase())
                {
                    AppEnvironment.LogHelper.Logger.Info("Failed to create a database of the directory.");
                    return false;
                }

                // This one connection serves all the existence checks, table creations and
                // upgrades. The default groups below are written through a separate connection
                // opened by AddGroups.
                using (var dbConnection = a.OpenConnection(1, 30))
                {
                    var carsTableExists =
                        initializer.TableExists(CarsTable, dbConnection);
                    AppEnvironment.LogHelper.Logger.Debug(
                        string.Format("table {0}; isExist = {1}", CarsTable, carsTableExists));
                    // A false from TableExists also covers a failed catalog query, so a read error
                    // here leads to an attempt to create the table.
                    if (!carsTableExists)
                    {
                        var creationTable = initializer.CreateCarsTable(dbConnection);
                        AppEnvironment.LogHelper.Logger.Debug(
                            string.Format("table {0}; create new = {1}", CarsTable, creationTable));
                        if (creationTable == false)
                        {
                            AppEnvironment.LogHelper.Logger.Info("Failed to create a table of machines.");
                            return false;
                        }
                    }
                    else
                    {
                        // An existing table is brought up to the current column set. Only missing
                        // columns are added; existing columns are never altered or dropped.
                        UpgradeTable(dbConnection, CarsTable, DatabaseSchemas.CarColumns());
                    }

                    var groupsTableExists = initializer.TableExists(GroupsTable, dbConnection);
                    AppEnvironment.LogHelper.Logger.Debug(
                        string.Format("table {0}; exist = {1}", GroupsTable, groupsTableExists));

                    // The default groups are seeded only when this call creates the groups table.
                    // An existing but empty table stays empty.
                    if (!groupsTableExists)
                    {
                        var groupsCreated = initializer.CreateGroupsTable(dbConnection);
                        AppEnvironment.LogHelper.Logger.Debug(
                            string.Format("table {0}; create new = {1}", GroupsTable,
                                groupsCreated));
                        if (groupsCreated)
                        {
                            // The fourth and fifth constructor arguments sit in the positions
                            // ReadGroups fills from the isalarm and isbarrier columns. So the
                            // blocked group is created with the first flag set, and the managed
                            // group with the second. Colours come from MakeArgb with full alpha,
                            // e.g. pure green is 0xFF00FF00.
                            var defaultGroups = new List<CarGroup>
                            {
                                new CarGroup(Guid.NewGuid(),
                                    ReportLocalization.ReportLanguage.Strings.AllowedGroupName(),
                                    MakeArgb(255, 0, 255, 0)), // Car is welcome
                                new CarGroup(Guid.NewGuid(),
                                    ReportLocalization.ReportLanguage.Strings.BlockedGroupName(), MakeArgb(255, 255, 0, 0),
                                    true), // Black list
                                new CarGroup(Guid.NewGuid(), ReportLocalization.ReportLanguage.Strings.ManagedGroupName(),
                                    MakeArgb(255, 255, 255, 0), false, true) // Managed list
                            };
                            // The return value of AddGroups is not checked, so a failed seed still
                            // lets setup continue and report success.
                            initializer.AddGroups(defaultGroups);
                        }
                        else
                        {
                            AppEnvironment.LogHelper.Logger.Info("Failed to create a table of groups.");
                            return false;
                        }
                    }
                    else
                    {
                        UpgradeTable(dbConnection, GroupsTable, DatabaseSchemas.GroupColumns());
                    }

                    var carGroupTableExists =
                        initializer.TableExists(CarGroupTable, dbConnection);

                    AppEnvironment.LogHelper.Logger.Debug(
                        string.Format("table {0}; isExist = {1}", CarGroupTable, carGroupTableExists));
                    // The link table is handled after the cars and groups tables, following the
                    // same create-or-upgrade pattern.
                    if (!carGroupTableExists)
                    {
                        var cxgCreationTable = initializer.CreateCarGroupTable(dbConnection);
                        AppEnvironment.LogHelper.Logger.Debug(
                            string.Format("table {0}; create new = {1}", CarGroupTable,
                                cxgCreationTable));
                        if (cxgCreationTable == false)
                        {
                            AppEnvironment.LogHelper.Logger.Info("Could not create a CXG intersection table.");
                            return false;
                        }
                    }
                    else
                    {
                        UpgradeTable(dbConnection, CarGroupTable, DatabaseSchemas.CarGroupColumns());
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Compares the schema's column names with those in the database catalog and adds the
        /// missing ones in a single ALTER. Each added column then gets an index if the schema lists
        /// it for indexing. Schema keys must match the catalog spelling after trimming and
        /// upper-casing to count as present.
        /// </summary>
        static void UpgradeTable(FbConnection a,
            string c,
            Dictionary<string, string> d)
        {
            // If the catalog read fails, this is an empty list, so every schema column is treated
            // as missing.
            var existingColumns = GetColumnNames(c, a);
            var missingColumns = new Dictionary<string, string>();
            foreach (var column in d.Keys)
            {
                // Catalog names are stored upper-case and space-padded, so the schema key is
                // trimmed and upper-cased before comparing. For example, a key " ExternalId "
                // becomes "EXTERNALID".
                var normalizedColumn = column.Trim().ToUpper();
                // Under Turkish casing rules, upper-casing 'i' yields the dotted capital 'İ',
                // which would never equal a catalog name. So when the localization culture is
                // tr-TR the dotted letter is mapped back to plain 'I'.
                if (ReportLocalization.LocalizationManager.GetInstance().GetCulture().Name == "tr-TR")
                {
                    normalizedColumn = normalizedColumn.Replace('İ', 'I');
                }

                if (!existingColumns.Contains(normalizedColumn))
                {
                    // The original key, not the normalized form, is kept. It is used as written
                    // both in the ALTER statement and as the lookup key in CreateIndex.
                    missingColumns.Add(column, d[column]);
                }
            }

            // Nothing is executed when every column already exists, so repeated startups on an
            // up-to-date database issue no DDL.
            if (!missingColumns.Any())
            {
                return;
            }

            // Columns are added before their indexes are created, because an index on a column
            // that does not yet exist would fail.
            AddColumns(a, c, missingColumns);

            foreach (var column in missingColumns.Keys)
            {
                CreateIndex(a, c, column);
            }
        }

        /// <summary>
        /// Builds one statement with a comma-separated ADD clause per entry. For example, {A:
        /// "INTEGER", B: "VARCHAR(64)"} on CARS gives "ALTER TABLE CARS ADD A INTEGER, ADD B
        /// VARCHAR(64)". It runs outside any explicit transaction, and errors propagate to the
        /// caller.
        /// </summary>
        static void AddColumns(FbConnection a,
            string c,
            Dictionary<string, string> d)
        {
            AppEnvironment.LogHelper.Logger.Debug("The header of the database table " + c +
                                                  " does not match the latest version. Modifying the table.");
            // The table name is upper-cased; column names and type strings are inserted as given
            // in the dictionary.
            using (var alterCommand = new FbCommand("ALTER TABLE " + c.ToUpperInvariant() + " " +
                                                    string.Join(", ",
                                                        d.Select(x => "ADD " + x.Key + " " + x.Value)), a))
            {
                alterCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the field names of one table from the Firebird system catalog. The table name is
        /// passed unchanged, so it must already be in the upper-case form the catalog stores for
        /// unquoted identifiers.
        /// </summary>
        static List<string> GetColumnNames(string a,
            FbConnection d)
        {
            try
            {
                var columnNames = new List<string>();
                // RDB$RELATION_FIELDS lists one row per column of a table or view. Here the rows
                // are filtered by relation name through a parameter.
                using (var command = new FbCommand("SELECT RDB$FIELD_NAME FROM RDB$RELATION_FIELDS rf " +
                                                   "WHERE rf.RDB$RELATION_NAME = @table", d))
                {
                    command.Parameters.AddWithValue("@table", a);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var columnName = reader.GetString(0);
                            // Catalog names are fixed-width and padded with trailing spaces.
                            // Removing all spaces and upper-casing makes them comparable with the
                            // normalized schema keys.
                            columnName = columnName.Replace(" ", "").ToUpper();
                            columnNames.Add(columnName);
                        }
                    }
                }

                return columnNames;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. Callers cannot tell a failed read from a table
                // with no columns.
                AppEnvironment.LogHelper.Logger.Error(ex,
                    "Error while read table columns names (F0D1B2B9-9055-4AF7-B6CE-D1274F74359C)");
                return new List<string>();
            }
        }

        /// <summary>
        /// Builds "CREATE TABLE name (col type, col type);" from the dictionary in enumeration
        /// order. At least one column is required: with an empty dictionary the trimming step
        /// removes the opening parenthesis instead of a separator. Exceptions propagate to the
        /// Create*Table callers.
        /// </summary>
        static void CreateTable(FbConnection a,
            string c,
            Dictionary<string, string> d)
        {
            var sql = "CREATE TABLE " + c + " (";
            foreach (var column in d.Keys)
            {
                sql = sql + column + " " +
                      d[column] + ", ";
            }

            // Removes the last ", " left by the loop. For example, "CREATE TABLE G (ID INT, NAME
            // VARCHAR(64), " becomes "CREATE TABLE G (ID INT, NAME VARCHAR(64)" before ");" is
            // appended.
            sql = sql.Remove(sql.Length - 2, 2);
            sql += ");";
            var command = new FbCommand(sql, a);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        /// <summary>
        /// Creates a non-unique expression index on one column. It does nothing when the schema
        /// does not list the column for that table or an equivalent index already exists. All
        /// errors, including a table name missing from TableSchemas, are logged and not thrown, so
        /// callers never fail because of indexing.
        /// </summary>
        static void CreateIndex(FbConnection connection,
            string table,
            string column)
        {
            try
            {
                // Only columns listed in the table's schema entry are indexed. The table string
                // must match a TableSchemas key exactly, and the column must match an entry as
                // written.
                if (!DatabaseSchemas.TableSchemas()[table].Contains(column))
                {
                    return;
                }

                // Prevents duplicate indexes when the same column is passed again, for example by
                // an upgrade after an earlier creation.
                if (IndexExists(connection, table, column))
                {
                    return;
                }

                // The name is "ia" followed by the last 29 of a GUID's 32 hex digits, 31
                // characters in all. The random part makes a name clash with existing indexes
                // unlikely.
                var indexName = "ia" + Guid.NewGuid().ToString("N").ToLowerInvariant().Substring(3);
                var command = new FbCommand(string.Empty, connection);
                // COMPUTED BY (column) creates an expression index. Its stored expression source
                // is "(column)", which is the exact text IndexExists looks for.
                command.CommandText = "CREATE INDEX " + indexName
                                                      + " ON " + table
                                                      + " COMPUTED BY ("
                                                      + column
                                                      + ");";
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex,
                    "Error while creating index for " + column + " in " + table);
            }
        }

        /// <summary>
        /// Reports whether the table already has a non-unique index whose expression source is
        /// exactly "(" + column + ")". It returns false both when none is found and when the query
        /// fails.
        /// </summary>
        static bool IndexExists(FbConnection a,
            string table,
            string c)
        {
            try
            {
                var command = new FbCommand(string.Empty, a);
                // Matches on the stored expression text, so the check depends on the spelling
                // CreateIndex used for the column. A plain column index has no expression source
                // and is not found. Unique indexes are excluded by the null unique-flag condition.
                command.CommandText =
                    "SELECT RDB$INDEX_NAME FROM RDB$INDICES WHERE RDB$RELATION_NAME=@table" +
                    " AND RDB$EXPRESSION_SOURCE=@expression" +
                    " AND RDB$UNIQUE_FLAG is null;";
                command.Parameters.AddWithValue("@table", table);
                command.Parameters.AddWithValue("@expression", "(" + c + ")");
                using (var reader = command.ExecuteReader())
                {
                    return reader.Read();
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex,
                    "Error while checking index for " + c + " in " + table);
            }

            return false;
        }

        /// <summary>
        /// Packs four 0–255 components into one int, alpha in the top byte. Values above 255 would
        /// spill into the neighbouring byte.
        /// </summary>
        static int MakeArgb(int a,
            int c,
            int d,
            int f)
        {
            // For example, (255, 255, 0, 0) gives 0xFFFF0000, which as a signed int is -65536.
            // Full alpha always makes the result negative.
            return (a << 24) | (c << 16) | (d << 8) | f;
        }

        /// <summary>
        /// The single-item wrappers below each run one item in its own connection and transaction,
        /// and return the batch method's success flag.
        /// </summary>
        public bool UpdateCarRecord(CarRecord a)
        {
            return UpdateCars(new List<CarRecord> {a});
        }

        public bool AddCarRecord(CarRecord a)
        {
            return AddCars(new List<CarRecord> {a});
        }

        public bool DeleteCarRecord(CarRecord a)
        {
            return DeleteCars(new List<CarRecord> {a});
        }

        public bool ModifyCarGroup(CarGroup a)
        {
            return UpdateGroups(new List<CarGroup> {a});
        }

        public bool AddCarGroup(CarGroup a)
        {
            return AddGroups(new List<CarGroup> {a});
        }

        /// <summary>
        /// Only the group's id is used; the other fields of the passed group are ignored.
        /// </summary>
        public bool RemoveCarGroup(CarGroup a)
        {
            return DeleteGroups(new List<Guid> {a.Id});
        }

        /// <summary>
        /// Groups are loaded first because each car's group list is resolved against them. If the
        /// group read fails, cars are still loaded but with no groups attached. If either read
        /// fails, the snapshot gets an empty list rather than null.
        /// </summary>
        public CardSnapshot LoadAll()
        {
            var cars = new List<CarRecord>();
            var groups = new List<CarGroup>();

            if (ReadGroups(out var loadedGroups))
            {
                groups = loadedGroups.ToList();
            }

            // Zero for both skip and first means no SKIP or FIRST clause, so every car row is
            // read.
            if (ReadCars(0, 0, groups, out var loadedCars, out _))
            {
                cars = loadedCars.ToList();
            }

            return new CardSnapshot(groups, cars);
        }

        /// <summary>
        /// Returns the row count of the cars table. Any error is logged and reported as 0, which
        /// looks the same as an empty table.
        /// </summary>
        public int GetRecordsCount()
        {
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var command = new FbCommand("SELECT COUNT(*) FROM CARS", dbConnection))
                    {
                        return Convert.ToInt32(command.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, "GetRecordsCount");
                return 0;
            }
        }

        /// <summary>
        /// Creates an empty database file from the connector's connection string, with a 4096-byte
        /// page size, forced writes on and no overwrite of an existing database. The tables are
        /// added afterwards by EnsureDatabase. Any failure, including one from preparing the
        /// directory, is logged and returns false.
        /// </summary>
        bool CreateDatabase()
        {
            try
            {
                EnsureDatabaseDirectory();
                FbConnection.CreateDatabase(connector.BuildConnectionString(), 4096,
                    true, false);
                return true;
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex,
                    "Could not create database: " + connector.GetConnectionSettings().DatabasePath);
                return false;
            }
        }

        /// <summary>
        /// Creates the parent directory of a local database file and opens its permissions with
        /// chmod. It does nothing for remote databases, for paths without a directory part, or for
        /// directories that already exist. Throws when chmod fails, and the callers turn that into
        /// a false result.
        /// </summary>
        void EnsureDatabaseDirectory()
        {
            if (!connector.GetConnectionSettings().IsLocalFile)
            {
                return;
            }

            var directory =
                Path.GetDirectoryName(connector.GetConnectionSettings().DatabasePath);
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            if (Directory.Exists(directory))
            {
                return;
            }

            // CreateDirectory also creates any missing intermediate directories. Only the final
            // directory is passed to chmod, which applies the mode to it recursively.
            Directory.CreateDirectory(directory);

            const string fileName = "chmod";
            // The new directory is opened to all users so that the database server process, which
            // runs as its own user, can create and write the file; the sticky bit keeps other users
            // from removing or replacing files they do not own. The command is given 2 seconds.
            var arguments = "-R 1777 \"" + directory + "\"";
            const int timeout = 2 * 1000;
            if (RunProcess(fileName, arguments, timeout,
                out var output))
            {
                return;
            }

            // This exception is caught by CreateDatabase or CopyTemplateDatabase, which log it and
            // return false. EnsureDatabase then moves on to its next fallback or fails.
            throw new Exception(
                "Failed to change access to plate DB directory. Chmod output = " + output);
        }

        /// <summary>
        /// Runs an external program with hidden window and redirected streams, waiting up to the
        /// given milliseconds. It returns true with the captured standard output when the program
        /// exits in time. It returns false with empty output on timeout or on any exception, such
        /// as the program not being found. Success means only that the program exited in time; its
        /// exit code is not checked.
        /// </summary>
        static bool RunProcess(string fileName,
            string c,
            int timeout,
            out string d)
        {
            d = "";
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.FileName = fileName;
                    process.StartInfo.Arguments = c;
                    // Redirecting streams requires UseShellExecute to be false.
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.EnableRaisingEvents = false;
                    process.StartInfo.StandardOutputEncoding = Encoding.UTF8;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();
                    // On timeout the process is killed and given up to 60 seconds to finish dying.
                    // The method then returns false without reading output.
                    if (!process.WaitForExit(timeout))
                    {
                        process.Kill();
                        process.WaitForExit(60 * 1000);
                    }
                    else
                    {
                        // Standard output is read only after exit, and standard error is
                        // redirected but never read.
                        d = process.StandardOutput.ReadToEnd();
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex,
                    "Error in (" + fileName + " " + c + ")");
                return false;
            }
        }

        /// <summary>
        /// Copies a prepared template database into the configured path, so setup can start from a
        /// prebuilt file instead of creating an empty one. It returns false for remote databases,
        /// when the template is absent, or when the copy fails. Only in the last case is an error
        /// logged.
        /// </summary>
        bool CopyTemplateDatabase()
        {
            try
            {
                if (!connector.GetConnectionSettings().IsLocalFile)
                {
                    return false;
                }

                // A relative template path resolves against the process's current working
                // directory, not the executable's folder. If the template path is already
                // absolute, Path.Combine returns it unchanged.
                var sourcePath = Path.Combine(Directory.GetCurrentDirectory(),
                    connector.GetConnectionSettings().GetTemplateDatabasePath());
                if (!File.Exists(sourcePath))
                {
                    return false;
                }

                EnsureDatabaseDirectory();

                var targetPath = connector.GetConnectionSettings().DatabasePath;
                // File.Copy without the overwrite flag throws if the target already exists. That
                // is caught below and makes the copy report failure.
                File.Copy(sourcePath, targetPath);
                AppEnvironment.LogHelper.Logger.Info("The database was transferred from " +
                                                     sourcePath + " in " + targetPath);
                return true;
            }
            catch (Exception ex)
            {
                // Если База не передана тогда
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// For a local file, the database exists when the file is present. For a remote database,
        /// it exists when a connection opens. A connection failure is logged and treated as absent,
        /// which leads EnsureDatabase to try the template copy and then CreateDatabase.
        /// </summary>
        bool DatabaseExists()
        {
            if (connector.GetConnectionSettings().IsLocalFile)
            {
                return File.Exists(connector.GetConnectionSettings().DatabasePath);
            }

            try
            {
                // The connection is opened only to test reachability and is closed immediately by
                // the using block.
                using (connector.OpenConnection(1, 30))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Looks the table up in the system relations catalog. The name is upper-cased because the
        /// catalog stores unquoted identifiers in upper case. It returns false on any error as well
        /// as when the table is absent.
        /// </summary>
        bool TableExists(string a,
            FbConnection c)
        {
            try
            {
                using (var command = new FbCommand("select * from rdb$relations where rdb$relation_name = @name;", c))
                {
                    command.Parameters.AddWithValue("@name", a.ToUpperInvariant());
                    using (var reader = command.ExecuteReader())
                    {
                        return reader.Read();
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Creates the cars table and indexes its search fields. A false result comes only from
        /// CreateTable failing, because CreateIndex logs and swallows its own errors.
        /// </summary>
        bool CreateCarsTable(FbConnection connection)
        {
            try
            {
                CreateTable(connection, CarsTable, DatabaseSchemas.CarColumns());
                foreach (var field in DatabaseSchemas.CarSearchFields())
                {
                    CreateIndex(connection, CarsTable, field);
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern for the groups table, with indexes on the timestamp fields where the groups
        /// schema lists them.
        /// </summary>
        bool CreateGroupsTable(FbConnection connection)
        {
            try
            {
                CreateTable(connection, GroupsTable, DatabaseSchemas.GroupColumns());
                foreach (var field in DatabaseSchemas.TimestampFields())
                {
                    CreateIndex(connection, GroupsTable, field);
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern for the car–group link table, with indexes on its key fields where that
        /// table's schema lists them.
        /// </summary>
        bool CreateCarGroupTable(FbConnection connection)
        {
            try
            {
                CreateTable(connection, CarGroupTable, DatabaseSchemas.CarGroupColumns());
                foreach (var field in DatabaseSchemas.CarGroupKeyFields())
                {
                    CreateIndex(connection, CarGroupTable, field);
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts one car row and then one link row per distinct group, all on the caller's
        /// command and transaction. Failures throw to the caller, which rolls back the whole batch.
        /// The parameters are cleared after each statement so the command can be reused for the
        /// next statement and the next car.
        /// </summary>
        void InsertCar(CarRecord d,
            FbCommand c)
        {
            // Columns are named explicitly, so this insert does not depend on the table's physical
            // column order, unlike ReadCars.
            c.CommandText =
                "INSERT INTO " + CarsTable +
                " (ID, USERID, PLATE, FORMATPLATE, LASTNAME, " +
                "FIRSTNAME, PATRONYMIC, COMPANYNAME, JOB, PHONE, " +
                "ADDITIONALINFO, CARVINCODE, CARBRAND, COLOR, " +
                "GROUPS, TIMESTMP, " +
                "EXTERNALID, EXTERNALSYSID, EXTERNALOWNERID, MODIFICATIONTIME) " +
                "VALUES " +
                "(@Id, @UID, @Plate, @PlateFormat, @LastName, @FirstName, @Patronymic, @CompanyName, @Job, @Phone, @AddInfo, @CarVinCode, @CarBrand, @Color, @Groups, @Ts, " +
                "@ExternalId, @ExternalSysId, @ExternalOwnerId, @ModificationTime);";
            var param = new FbParameter("@Id", FbDbType.Guid) {Value = d.Id};
            c.Parameters.Add(param);
            // USERID is always 0, and several text columns (format plate, company, job, phone,
            // VIN) are always written as empty strings. Only the record's own fields carry data.
            param = new FbParameter("@UID", FbDbType.BigInt) {Value = 0};
            c.Parameters.Add(param);
            param = new FbParameter("@Plate", FbDbType.VarChar, 64) {Value = d.LicensePlateNumber};
            c.Parameters.Add(param);
            param = new FbParameter("@PlateFormat", FbDbType.VarChar, 64) {Value = string.Empty};
            c.Parameters.Add(param);
            param = new FbParameter("@LastName", FbDbType.VarChar, 64) {Value = d.CarOwnerSecondName};
            c.Parameters.Add(param);
            param = new FbParameter("@FirstName", FbDbType.VarChar, 64) {Value = d.CarOwnerFirstName};
            c.Parameters.Add(param);
            param = new FbParameter("@Patronymic", FbDbType.VarChar, 64) {Value = d.CarOwnerThirdName};
            c.Parameters.Add(param);
            param = new FbParameter("@CompanyName", FbDbType.VarChar, 64) {Value = string.Empty};
            c.Parameters.Add(param);
            param = new FbParameter("@Job", FbDbType.VarChar, 64) {Value = string.Empty};
            c.Parameters.Add(param);
            param = new FbParameter("@Phone", FbDbType.VarChar, 64) {Value = string.Empty};
            c.Parameters.Add(param);
            param = new FbParameter("@AddInfo", FbDbType.VarChar, 64) {Value = d.AdditionalInfo};
            c.Parameters.Add(param);
            param = new FbParameter("@CarVinCode", FbDbType.VarChar, 64) {Value = string.Empty};
            c.Parameters.Add(param);
            param = new FbParameter("@CarBrand", FbDbType.VarChar, 64) {Value = d.CarModel};
            c.Parameters.Add(param);
            param = new FbParameter("@Color", FbDbType.VarChar, 64) {Value = d.CarColor};
            c.Parameters.Add(param);
            // The group ids are serialized to a byte array with the replication serializer and
            // stored in the GROUPS column. ReadCars relies on that column to rebuild group
            // membership.
            param = new FbParameter("@Groups", FbDbType.Array);
            var stream = new MemoryStream();
            var list = new List<Guid>();
            // Duplicate group ids are dropped and first-seen order is kept. This list feeds both
            // the serialized column and the link rows, so the two always agree for this insert.
            foreach (var carGroup in d.Groups)
            {
                if (!list.Contains(carGroup.Id))
                {
                    list.Add(carGroup.Id);
                }
            }

            Replication.BinarySerializer.Serialize(stream, list);
            param.Value = stream.ToArray();
            c.Parameters.Add(param);
            // One UTC instant is taken for the car row and all its link rows. ToBinary packs the
            // ticks and DateTimeKind into one 64-bit value, so TIMESTMP is an encoded DateTime,
            // not a Unix time.
            var now = DateTime.UtcNow;
            param = new FbParameter("@Ts", FbDbType.BigInt) {Value = now.ToBinary()};
            c.Parameters.Add(param);
            param = new FbParameter("@ExternalId", FbDbType.VarChar, 36) {Value = d.ExternalId};
            c.Parameters.Add(param);
            param = new FbParameter("@ExternalSysId", FbDbType.VarChar, 64) {Value = d.ExternalSysId};
            c.Parameters.Add(param);
            param = new FbParameter("@ExternalOwnerId", FbDbType.VarChar, 64) {Value = d.ExternalOwnerId};
            c.Parameters.Add(param);
            param = new FbParameter("@ModificationTime", FbDbType.TimeStamp) {Value = d.ModificationTimeUtc};
            c.Parameters.Add(param);
            c.ExecuteNonQuery();
            c.Parameters.Clear();
            // Writes one link row per distinct group id, each carrying the same encoded timestamp
            // as the car row.
            foreach (var guid in list)
            {
                c.CommandText = "INSERT INTO " + CarGroupTable +
                                " (CAR_ID, GROUP_ID, TIMESTMP) " +
                                "VALUES " +
                                "(@cid, @gid, @Ts);";
                param = new FbParameter("@cid", FbDbType.Guid) {Value = d.Id};
                c.Parameters.Add(param);
                param = new FbParameter("@gid", FbDbType.Guid) {Value = guid};
                c.Parameters.Add(param);
                param = new FbParameter("@ts", FbDbType.BigInt) {Value = now.ToBinary()};
                c.Parameters.Add(param);
                c.ExecuteNonQuery();
                c.Parameters.Clear();
            }
        }

        /// <summary>
        /// Overwrites every column of the car row that matches the id. It then replaces the car's
        /// link rows by deleting all of them and inserting one per distinct group. The caller's
        /// transaction makes the delete and reinsert appear as one change.
        /// </summary>
        void UpdateCar(CarRecord car,
            FbCommand command)
        {
            // One timestamp is shared by the row update and the reinserted links, as in InsertCar.
            var now = DateTime.UtcNow;
            command.CommandText = "UPDATE " + CarsTable +
                " SET userid=@UID, plate=@Plate, formatplate=@PlateFormat, lastname=@LastName, firstname=@FirstName, patronymic=@Patronymic, " +
                "companyname=@CompanyName, job=@Job, phone=@Phone, additionalinfo=@AddInfo, carvincode=@CarVinCode, carbrand=@CarBrand, color=@Color, groups=@Groups, " +
                "timestmp=@Ts, externalid=@ExternalId, externalsysid=@ExternalSysId, externalownerid=@ExternalOwnerId, modificationtime=@ModificationTime WHERE id=@Id;";
            var param = new FbParameter("@Id", FbDbType.Guid) {Value = car.Id};
            command.Parameters.Add(param);
            param = new FbParameter("@UID", FbDbType.BigInt) {Value = 0};
            command.Parameters.Add(param);
            param = new FbParameter("@Plate", FbDbType.VarChar, 64) {Value = car.LicensePlateNumber};
            command.Parameters.Add(param);
            param = new FbParameter("@PlateFormat", FbDbType.VarChar, 64) {Value = string.Empty};
            command.Parameters.Add(param);
            param = new FbParameter("@LastName", FbDbType.VarChar, 64) {Value = car.CarOwnerSecondName};
            command.Parameters.Add(param);
            param = new FbParameter("@FirstName", FbDbType.VarChar, 64) {Value = car.CarOwnerFirstName};
            command.Parameters.Add(param);
            param = new FbParameter("@Patronymic", FbDbType.VarChar, 64) {Value = car.CarOwnerThirdName};
            command.Parameters.Add(param);
            param = new FbParameter("@CompanyName", FbDbType.VarChar, 64) {Value = string.Empty};
            command.Parameters.Add(param);
            param = new FbParameter("@Job", FbDbType.VarChar, 64) {Value = string.Empty};
            command.Parameters.Add(param);
            param = new FbParameter("@Phone", FbDbType.VarChar, 64) {Value = string.Empty};
            command.Parameters.Add(param);
            param = new FbParameter("@AddInfo", FbDbType.VarChar, 64) {Value = car.AdditionalInfo};
            command.Parameters.Add(param);
            param = new FbParameter("@CarVinCode", FbDbType.VarChar, 64) {Value = string.Empty};
            command.Parameters.Add(param);
            param = new FbParameter("@CarBrand", FbDbType.VarChar, 64) {Value = car.CarModel};
            command.Parameters.Add(param);
            param = new FbParameter("@Color", FbDbType.VarChar, 64) {Value = car.CarColor};
            command.Parameters.Add(param);
            param = new FbParameter("@Groups", FbDbType.Array);
            var bin = new MemoryStream();
            var groupIds = new List<Guid>();
            foreach (var carGroup in car.Groups)
            {
                if (!groupIds.Contains(carGroup.Id))
                {
                    groupIds.Add(carGroup.Id);
                }
            }

            Replication.BinarySerializer.Serialize(bin, groupIds);
            param.Value = bin.ToArray();
            command.Parameters.Add(param);
            param = new FbParameter("@Ts", FbDbType.BigInt) {Value = now.ToBinary()};
            command.Parameters.Add(param);
            param = new FbParameter("@ExternalId", FbDbType.VarChar, 36) {Value = car.ExternalId};
            command.Parameters.Add(param);
            param = new FbParameter("@ExternalSysId", FbDbType.VarChar, 64) {Value = car.ExternalSysId};
            command.Parameters.Add(param);
            param = new FbParameter("@ExternalOwnerId", FbDbType.VarChar, 64) {Value = car.ExternalOwnerId};
            command.Parameters.Add(param);
            param = new FbParameter("@ModificationTime", FbDbType.TimeStamp) {Value = car.ModificationTimeUtc};
            command.Parameters.Add(param);
            // The car row is updated before its links are rebuilt, so a failure between the steps
            // rolls back with the caller's transaction rather than leaving partial links.
            command.ExecuteNonQuery();
            command.Parameters.Clear();
            // Removing every existing link first means groups dropped from the record disappear,
            // and reinserting cannot leave duplicates.
            command.CommandText = string.Format("DELETE FROM {0} WHERE car_id=@cid", CarGroupTable);
            param = new FbParameter("@cid", FbDbType.Guid) {Value = car.Id};
            command.Parameters.Add(param);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
            foreach (var guid in groupIds)
            {
                command.CommandText = "INSERT INTO " + CarGroupTable +
                                      " (car_id, group_id, timestmp) " +
                                      "VALUES " +
                                      "(@cid, @gid, @ts);";
                param = new FbParameter("@cid", FbDbType.Guid) {Value = car.Id};
                command.Parameters.Add(param);
                param = new FbParameter("@gid", FbDbType.Guid) {Value = guid};
                command.Parameters.Add(param);
                param = new FbParameter("@ts", FbDbType.BigInt) {Value = now.ToBinary()};
                command.Parameters.Add(param);
                command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Inserts all cars in one transaction. Any exception skips Commit, so disposing the
        /// uncommitted transaction applies none of the batch, and the method returns false after
        /// logging. An empty list commits an empty transaction and returns true.
        /// </summary>
        bool AddCars(List<CarRecord> cars)
        {
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var transaction = dbConnection.BeginTransaction())
                    {
                        using (var command =
                            new FbCommand(string.Empty, dbConnection, transaction))
                        {
                            foreach (var car in cars)
                            {
                                InsertCar(car, command);
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same all-or-nothing pattern as AddCars, applying UpdateCar to each record.
        /// </summary>
        bool UpdateCars(List<CarRecord> cars)
        {
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var transaction = dbConnection.BeginTransaction())
                    {
                        using (var command =
                            new FbCommand(string.Empty, dbConnection, transaction))
                        {
                            foreach (var car in cars)
                            {
                                UpdateCar(car, command);
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes each car row and its link rows in one transaction; any failure undoes the whole
        /// batch. Only each record's Id is used.
        /// </summary>
        bool DeleteCars(List<CarRecord> cars)
        {
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var transaction = dbConnection.BeginTransaction())
                    {
                        using (var command =
                            new FbCommand(string.Empty, dbConnection, transaction))
                        {
                            foreach (var car in cars)
                            {
                                // Parameters are cleared at the start of each iteration so the @Id
                                // bound for the previous car does not remain.
                                command.CommandText =
                                    string.Format("DELETE FROM {0} WHERE id=@Id", CarsTable);
                                command.Parameters.Clear();
                                var param = new FbParameter("@Id", FbDbType.Guid) {Value = car.Id};
                                command.Parameters.Add(param);
                                command.ExecuteNonQuery();
                                // The link delete reuses the @Id parameter already bound for this
                                // car, so it removes exactly the links of the car just deleted.
                                command.CommandText =
                                    string.Format("DELETE FROM {0} WHERE car_id=@Id", CarGroupTable);
                                command.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads a page of cars and attaches the groups whose ids appear in each row's serialized
        /// group list. skip and first map to Firebird SKIP and FIRST, and zero means no limit.
        /// hasMore reports whether rows exist beyond the page. On error, result is null and the
        /// method returns false.
        /// </summary>
        bool ReadCars(int skip,
            int first,
            List<CarGroup> groups,
            out List<CarRecord> result,
            out bool hasMore)
        {
            var cars = new List<CarRecord>();
            hasMore = false;
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var command = new FbCommand(string.Empty, dbConnection))
                    {
                        var query = new StringBuilder();
                        query.Append("SELECT");
                        // One extra row is requested to detect a further page without a second
                        // query. For example, first=10 and skip=20 builds "SELECT FIRST 11 SKIP 20
                        // * FROM CARS".
                        if (first != 0)
                        {
                            query.AppendFormat(" FIRST {0}", first + 1);
                        }

                        if (skip != 0)
                        {
                            // Firebird requires FIRST before SKIP in the select list, which this
                            // append order keeps.
                            query.AppendFormat(" SKIP {0}", skip);
                        }

                        query.AppendFormat(" * FROM {0}", CarsTable);

                        command.CommandText = query.ToString();
                        using (var reader = command.ExecuteReader())
                        {
                            var count = 0;
                            while (reader.Read())
                            {
                                // The extra row is never returned. Reading the 11th row when first
                                // is 10 sets hasMore and stops.
                                if ((first != 0) && (++count > first))
                                {
                                    hasMore = true;
                                    break;
                                }

                                // Columns are read by position from SELECT *, so the table's
                                // physical column order must be: id, userid, plate, formatplate,
                                // lastname, firstname, patronymic, companyname, job, phone,
                                // additionalinfo, carvincode, carbrand, color, groups, timestmp,
                                // externalid, modificationtime, externalsysid, externalownerid.
                                // This differs from the order of the column list in InsertCar. Any
                                // NULL in a column read with a typed getter throws and fails the
                                // whole read.
                                var id = reader.GetGuid(0);
                                // The value is read and discarded; the call still throws if the
                                // stored type or NULL does not fit the getter.
                                reader.GetInt32(1);
                                var plate = reader.GetString(2);
                                reader.GetString(3);
                                var lastName = reader.GetString(4);
                                var firstName = reader.GetString(5);
                                var patronymic = reader.GetString(6);
                                var companyName = reader.GetString(7);
                                var job = reader.GetString(8);
                                var phone = reader.GetString(9);
                                var additionalInfo = reader.GetString(10);
                                var vinCode = reader.GetString(11);
                                var brand = reader.GetString(12);
                                var color = reader.GetString(13);
                                // The retired text columns are folded into AdditionalInfo, each
                                // non-empty one prefixed with ", ". For example, "Night shift"
                                // with job "Driver" and phone "555" gives "Night shift, Driver,
                                // 555". Rows written by InsertCar or UpdateCar store empty strings
                                // there, so they add nothing.
                                additionalInfo = additionalInfo + PrefixWithComma(companyName) +
                                                 PrefixWithComma(job) +
                                                 PrefixWithComma(phone) +
                                                 PrefixWithComma(vinCode);

                                // The GROUPS column is expected to hold the serializer's byte
                                // array. A non-binary or NULL value leaves a null array, and the
                                // MemoryStream constructor then throws.
                                var groupsStream =
                                    new MemoryStream(reader.GetValue(14) as byte[]);
                                var groupIds =
                                    Replication.BinarySerializer.Deserialize<List<Guid>>(groupsStream);
                                // Only groups in the supplied list are attached, so ids of deleted
                                // or unloaded groups are silently dropped. With an empty group
                                // list, every car gets an empty Groups list.
                                var carGroups =
                                    groups.Where(carGroup => groupIds.Contains(carGroup.Id))
                                        .ToList();
                                reader.GetInt64(15);
                                var externalId = reader.GetString(16);
                                // Firebird timestamps carry no DateTimeKind, so the value is
                                // marked UTC to match the ModificationTimeUtc written by InsertCar
                                // and UpdateCar.
                                var modificationTime = DateTime.SpecifyKind(reader.GetDateTime(17),
                                    DateTimeKind.Utc);
                                var externalSysId = reader.GetString(18);
                                var externalOwnerId = reader.GetString(19);
                                var car = new CarRecord
                                {
                                    Id = id,
                                    LicensePlateNumber = plate,
                                    CarModel = brand,
                                    CarColor = color,
                                    CarOwnerFirstName = firstName,
                                    CarOwnerSecondName = lastName,
                                    CarOwnerThirdName = patronymic,
                                    AdditionalInfo = additionalInfo,
                                    Groups = carGroups,
                                    ExternalId = externalId,
                                    ExternalSysId = externalSysId,
                                    ExternalOwnerId = externalOwnerId,
                                    ModificationTimeUtc = modificationTime
                                };
                                cars.Add(car);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                result = null;
                return false;
            }

            result = cars;

            return true;
        }

        /// <summary>
        /// Returns ", " + text for non-empty input and an empty string for null or empty input.
        /// Absent fields therefore leave no stray separators in the merged AdditionalInfo.
        /// </summary>
        string PrefixWithComma(string a)
        {
            if (string.IsNullOrEmpty(a))
            {
                return string.Empty;
            }

            return ", " + a;
        }

        /// <summary>
        /// Inserts one group row on the caller's command and clears the parameters afterwards.
        /// Errors propagate so the enclosing transaction is rolled back.
        /// </summary>
        void InsertGroup(CarGroup carGroup,
            FbCommand c)
        {
            c.CommandText =
                "INSERT INTO " + GroupsTable +
                " (id, name, color, isalarm, isbarrier, timestmp, externalid, externalsysid, modificationtime) " +
                "VALUES (@Id, @Name, @Color, @Alarm, @Barrier, @Ts, @ExternalId, @ExternalSysId, @ModificationTime);";

            var param = new FbParameter("@Id", FbDbType.Guid) {Value = carGroup.Id};
            c.Parameters.Add(param);
            param = new FbParameter("@Name", FbDbType.VarChar, 64) {Value = carGroup.Name};
            c.Parameters.Add(param);
            param = new FbParameter("@Color", FbDbType.Integer) {Value = carGroup.Color};
            c.Parameters.Add(param);
            // The group's Intercept flag is stored in the isalarm column, and OpenBarrier in
            // isbarrier. ReadGroups reads them back in that order.
            param = new FbParameter("@Alarm", FbDbType.Boolean) {Value = carGroup.Intercept};
            c.Parameters.Add(param);
            param = new FbParameter("@Barrier", FbDbType.Boolean) {Value = carGroup.OpenBarrier};
            c.Parameters.Add(param);
            // Like the car tables, TIMESTMP holds DateTime.ToBinary of the write instant, while
            // ModificationTime keeps the group's own UTC value.
            param = new FbParameter("@Ts", FbDbType.BigInt) {Value = DateTime.UtcNow.ToBinary()};
            c.Parameters.Add(param);
            param = new FbParameter("@ExternalId", FbDbType.VarChar, 36) {Value = carGroup.ExternalId};
            c.Parameters.Add(param);
            param = new FbParameter("@ExternalSysId", FbDbType.VarChar, 64) {Value = carGroup.ExternalSysId};
            c.Parameters.Add(param);
            param = new FbParameter("@ModificationTime", FbDbType.TimeStamp) {Value = carGroup.ModificationTimeUtc};
            c.Parameters.Add(param);
            c.ExecuteNonQuery();
            c.Parameters.Clear();
        }

        /// <summary>
        /// Overwrites every column of the group with the matching id. An id with no row updates
        /// nothing and raises no error.
        /// </summary>
        void UpdateGroup(CarGroup carGroup,
            FbCommand c)
        {
            c.CommandText =
                "UPDATE " + GroupsTable +
                " SET name=@Name, color=@Color, isalarm=@Alarm, isbarrier=@Barrier, timestmp=@Ts, externalid=@ExternalId, externalsysid=@ExternalSysId, " +
                "modificationtime=@ModificationTime WHERE id=@Id";

            var param = new FbParameter("@Id", FbDbType.Guid) {Value = carGroup.Id};
            c.Parameters.Add(param);
            param = new FbParameter("@Name", FbDbType.VarChar, 64) {Value = carGroup.Name};
            c.Parameters.Add(param);
            param = new FbParameter("@Color", FbDbType.Integer) {Value = carGroup.Color};
            c.Parameters.Add(param);
            param = new FbParameter("@Alarm", FbDbType.Boolean) {Value = carGroup.Intercept};
            c.Parameters.Add(param);
            param = new FbParameter("@Barrier", FbDbType.Boolean) {Value = carGroup.OpenBarrier};
            c.Parameters.Add(param);
            param = new FbParameter("@Ts", FbDbType.BigInt) {Value = DateTime.UtcNow.ToBinary()};
            c.Parameters.Add(param);
            param = new FbParameter("@ExternalId", FbDbType.VarChar, 36) {Value = carGroup.ExternalId};
            c.Parameters.Add(param);
            param = new FbParameter("@ExternalSysId", FbDbType.VarChar, 64) {Value = carGroup.ExternalSysId};
            c.Parameters.Add(param);
            param = new FbParameter("@ModificationTime", FbDbType.TimeStamp) {Value = carGroup.ModificationTimeUtc};
            c.Parameters.Add(param);
            c.ExecuteNonQuery();
            c.Parameters.Clear();
        }

        /// <summary>
        /// Inserts all groups in one transaction, applying none of them if any insert fails. It
        /// also seeds the default groups during EnsureDatabase.
        /// </summary>
        bool AddGroups(List<CarGroup> carGroups)
        {
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var transaction = dbConnection.BeginTransaction())
                    {
                        using (var cmd = new FbCommand(string.Empty, dbConnection, transaction))
                        {
                            foreach (var carGroup in carGroups)
                            {
                                InsertGroup(carGroup, cmd);
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes group rows by id in one transaction. Link rows in the link table and the ids
        /// serialized into car rows are left as they are. ReadCars then simply drops ids that no
        /// longer match a loaded group.
        /// </summary>
        bool DeleteGroups(List<Guid> guids)
        {
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var transaction = dbConnection.BeginTransaction())
                    {
                        using (var command =
                            new FbCommand(string.Empty, dbConnection, transaction))
                        {
                            // The statement text is the same each iteration; only the bound id
                            // changes, after the previous parameters are cleared.
                            foreach (var guid in guids)
                            {
                                command.CommandText =
                                    string.Format("DELETE FROM {0} WHERE id=@Id", GroupsTable);
                                command.Parameters.Clear();
                                var param = new FbParameter("@Id", FbDbType.Guid) {Value = guid};
                                command.Parameters.Add(param);
                                command.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads every group row. On error, result is null and the method returns false, which
        /// LoadAll treats as an empty group list.
        /// </summary>
        bool ReadGroups(out List<CarGroup> result)
        {
            var groups = new List<CarGroup>();
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var command = new FbCommand(string.Format("SELECT * FROM {0}",
                        GroupsTable), dbConnection))
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Columns are read by position, so the groups table must keep the
                                // order: id, name, color, isalarm, isbarrier, timestmp,
                                // externalid, modificationtime, externalsysid. NULL in any of them
                                // throws and fails the whole read.
                                var id = reader.GetGuid(0);
                                var name = reader.GetString(1);
                                var color = reader.GetInt32(2);
                                var isAlarm = reader.GetBoolean(3);
                                var isBarrier = reader.GetBoolean(4);
                                // The encoded write timestamp is read and discarded.
                                reader.GetInt64(5);
                                var extId = reader.GetString(6);
                                // The stored timestamp has no kind, so it is marked UTC to match
                                // what InsertGroup and UpdateGroup write.
                                var extTime = DateTime.SpecifyKind(reader.GetDateTime(7),
                                    DateTimeKind.Utc);
                                var extSysId = reader.GetString(8);
                                var gp = new CarGroup(id, name, color, isAlarm, isBarrier)
                                {
                                    ExternalId = extId, ModificationTimeUtc = extTime, ExternalSysId = extSysId
                                };
                                groups.Add(gp);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                result = null;
                return false;
            }

            result = groups;
            return true;
        }

        /// <summary>
        /// Applies UpdateGroup to each group in one transaction, with the same all-or-nothing
        /// outcome as the other batch methods.
        /// </summary>
        bool UpdateGroups(List<CarGroup> carGroups)
        {
            try
            {
                using (var dbConnection = connector.OpenConnection(1, 30))
                {
                    using (var transaction = dbConnection.BeginTransaction())
                    {
                        using (var command =
                            new FbCommand(string.Empty, dbConnection, transaction))
                        {
                            foreach (var carGroup in carGroups)
                            {
                                UpdateGroup(carGroup, command);
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Table names are written unquoted in SQL and passed upper-case to catalog queries. They
        /// also serve as the keys into DatabaseSchemas.TableSchemas in CreateIndex.
        /// </summary>
        private static string CarsTable = "CARS";

        private static string GroupsTable = "GROUPS";

        /// <summary>
        /// Holds one row per car–group pair (CAR_ID, GROUP_ID, TIMESTMP), kept alongside the
        /// serialized ids in the cars table.
        /// </summary>
        private static string CarGroupTable = "C_X_G";
    }
}
