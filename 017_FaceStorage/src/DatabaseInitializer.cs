/*
 * Brings the Firebird face database to the expected shape before use. Initialize first makes sure
 * the database exists and creates it when missing; for an embedded database it first prepares the
 * directory and its permissions with chmod. It then opens one connection and handles three tables
 * in a fixed order: persons, groups, then the person-group table. A missing table is created with
 * its indexes, while an existing one is compared with the expected column map and any missing
 * columns are added and indexed. Creating the groups table also seeds two standard groups, and the
 * first failed step returns false, leaving earlier changes in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using FaceRecognition.Common;
using Diagnostics2;
using Localization;
using static Localization.Resources;
using System.IO;

namespace FaceStorage
{
    /// <summary>
    /// Инициализация БД с лицами
    /// </summary>
    internal class DatabaseInitializer
    {
        /// <summary>
        /// Фабрика подключений к БД с лицами
        /// </summary>
        private readonly FirebirdConnectionFactory targetClient;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="client"></param>
        public DatabaseInitializer(FirebirdConnectionFactory client)
        {
            targetClient = client;
        }

        /// <summary>
        /// Проинициализировать БД
        /// </summary>
        /// <returns>True: если инициализация успешна</returns>
        public bool Initialize()
        {
            // The service shares this connection factory and is used below only to insert the
            // standard groups after the groups table has just been created.
            var helper = new FaceDataService(this.targetClient);
            ErrorLogger.AddDebugMessage("DB Path: " + targetClient.GetSettings().DatabasePath);

            // Short-circuit: creation is attempted only when the existence check returns false, so
            // an existing database is never passed to CreateDatabase.
            if (!DatabaseExists() && !TryCreateDatabase())
            {
                ErrorLogger.AddEmergencyMessage("Failed to create databases.");
                return false;
            }

            // All table checks and changes share this one connection, and it is disposed on every
            // return inside the block, including the early false returns.
            using (var connection = targetClient.OpenConnection(1, 30))
            {
                var personTableIsExist = HasPersonTable(connection);
                ErrorLogger.AddDebugMessage(string.Format("table {0}; isExist = {1}", DbTableNames.GetPersonsTableName(), personTableIsExist));

                if (!personTableIsExist)
                {
                    var personTableIsCreated = CreatePersonTable(connection);
                    ErrorLogger.AddDebugMessage(string.Format("table {0}; create new = {1}", DbTableNames.GetPersonsTableName(), personTableIsCreated));

                    if (!personTableIsCreated)
                    {
                        ErrorLogger.AddEmergencyMessage("Failed to create a table of people.");
                        return false;
                    }
                }
                else
                {
                    // An existing table is never recreated; only absent columns from the expected
                    // map are added, and an error from that ALTER is not caught and propagates out
                    // of Initialize.
                    CheckTableFieldsAndCreateMissing(connection, DbTableNames.GetPersonsTableName(), DbTableNames.GetPersonColumns());
                }

                var groupTableIsExist = HasGroupTable(connection);
                ErrorLogger.AddDebugMessage(string.Format("table {0}; exist = {1}", DbTableNames.GetGroupsTableName(), groupTableIsExist));

                if (!groupTableIsExist)
                {
                    var groupTableIsCreated = CreateGroupTable(connection);
                    ErrorLogger.AddDebugMessage(string.Format("table {0}; create new = {1}", DbTableNames.GetGroupsTableName(), groupTableIsCreated));

                    if (!groupTableIsCreated)
                    {
                        ErrorLogger.AddEmergencyMessage("Failed to create a table of groups.");
                        return false;
                    }

                    //Добавить стандартные группы (Random, CustomPerson)
                    var standardGroups = new List<FaceGroup>
                                         {
                                             new FaceGroup(Guid.NewGuid(), string.Empty, FaceMessages.GetRandomGeneratedFacesGroupName(), ToAlpha(255, 0, 255, 0), false, ""),
                                             new FaceGroup(Guid.NewGuid(), string.Empty, FaceMessages.GetCustomPersonsGroupName(), ToAlpha(255, 255, 0, 0), true, "")
                                         };
                    // Seeding happens only on the run that creates the table, so later starts do
                    // not add the standard groups again; each group gets a fresh Guid, and the
                    // colours are packed by ToAlpha, e.g. (255, 0, 255, 0) becomes 0xFF00FF00.
                    helper.AddGroups(standardGroups);
                }
                else
                {
                    CheckTableFieldsAndCreateMissing(connection, DbTableNames.GetGroupsTableName(), DbTableNames.GetGroupColumns());
                }

                //Таблица пересечений и индексов
                var pxgIsExist = HasIntersectionTable(connection);
                ErrorLogger.AddDebugMessage(string.Format("table {0}; exist = {1}", DbTableNames.GetPersonGroupTableName(), pxgIsExist));

                if (!pxgIsExist)
                {
                    // Same create-or-extend pattern as the two tables above, but no rows are
                    // seeded here.
                    var pxgIsCreated = CreateIntersectionTable(connection);
                    ErrorLogger.AddDebugMessage(string.Format("table {0}; create new = {1}", DbTableNames.GetPersonGroupTableName(), pxgIsCreated));

                    if (!pxgIsCreated)
                    {
                        ErrorLogger.AddEmergencyMessage("Could not create a PXG intersection table.");
                        return false;
                    }
                }
                else
                {
                    CheckTableFieldsAndCreateMissing(connection, DbTableNames.GetPersonGroupTableName(), DbTableNames.GetPersonGroupColumns());
                }
            }
            return true;
        }

        /// <summary>
        /// Создать новую БД
        /// </summary>
        /// <returns></returns>
        public bool TryCreateDatabase()
        {
            try
            {
                // TryGrantAccess runs inside the try, so a failed directory creation or chmod is
                // logged and reported as false just like a failed create.
                TryGrantAccess();
                // Page size 4096, forced writes on and overwrite off, so an existing database file
                // is not replaced.
                FbConnection.CreateDatabase(targetClient.BuildConnectionString(), 4096, true, false);
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.AddErrorException(ex, "Could not create database: " + targetClient.GetSettings().DatabasePath);
                return false;
            }
        }

        /// <summary>
        /// Проверить наличия файла базы данных
        /// </summary>
        /// <returns>true, если файл базы данных уже существует</returns>
        public bool DatabaseExists()
        {
            // For an embedded database, existence is just the presence of the file on disk, and no
            // connection is attempted.
            if (targetClient.GetSettings().IsEmbedded)
            {
                return File.Exists(targetClient.GetSettings().DatabasePath);
            }

            try
            {
                // For a server database, a successful open proves existence; any failure,
                // including an unreachable server, is logged and counts as missing, so Initialize
                // then tries to create it.
                using (targetClient.OpenConnection(1, 30))
                    return true;
            }
            catch (Exception e)
            {
                ErrorLogger.AddErrorException(e, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Проверить существует ли таблица Persons
        /// </summary>
        /// <param name="connection">подключение к БД</param>
        /// <returns>результат проверки</returns>
        public bool HasPersonTable(FbConnection connection)
        {
            return IsTableExists(DbTableNames.GetPersonsTableName(), connection);
        }

        /// <summary>
        /// Проверить существует ли таблица Groups
        /// </summary>
        /// <param name="connection">подключение к БД</param>
        /// <returns>результат проверки</returns>
        public bool HasGroupTable(FbConnection connection)
        {
            return IsTableExists(DbTableNames.GetGroupsTableName(), connection);
        }

        /// <summary>
        /// Проверить существует ли таблица пересечений лиц и групп
        /// </summary>
        /// <param name="connection">подключение к БД</param>
        /// <returns>результат проверки</returns>
        public bool HasIntersectionTable(FbConnection connection)
        {
            return IsTableExists(DbTableNames.GetPersonGroupTableName(), connection);
        }

        /// <summary>
        /// Создать таблицу Persons
        /// </summary>
        /// <param name="connection">подключение к БД</param>
        /// <returns>результат создания</returns>
        public bool CreatePersonTable(FbConnection connection)
        {
            try
            {
                // Any exception from CREATE TABLE is logged and turned into false; index failures
                // are swallowed inside CreateIndexIfNotExist and never fail table creation.
                CreateTable(DbTableNames.GetPersonsTableName(), connection, DbTableNames.GetPersonColumns());

                foreach (var schemaSql in DbTableNames.GetPersonSearchColumns())
                {
                    CreateIndexIfNotExist(connection, DbTableNames.GetPersonsTableName(), schemaSql);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.AddErrorException(ex, string.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Создать таблицу Groups
        /// </summary>
        /// <param name="connection">подключение к БД</param>
        /// <returns>результат создания</returns>
        public bool CreateGroupTable(FbConnection connection)
        {
            try
            {
                CreateTable(DbTableNames.GetGroupsTableName(), connection, DbTableNames.GetGroupColumns());

                foreach (var schemaSql in DbTableNames.GetGroupSearchColumns())
                {
                    CreateIndexIfNotExist(connection, DbTableNames.GetGroupsTableName(), schemaSql);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.AddErrorException(ex, string.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Создать таблицу пересечений лиц и групп
        /// </summary>
        /// <param name="connection">подключение к БД</param>
        /// <returns>результат создания</returns>
        public bool CreateIntersectionTable(FbConnection connection)
        {
            try
            {
                CreateTable(DbTableNames.GetPersonGroupTableName(), connection, DbTableNames.GetPersonGroupColumns());

                foreach (var schemaSql in DbTableNames.GetPersonGroupSearchColumns())
                {
                    CreateIndexIfNotExist(connection, DbTableNames.GetPersonGroupTableName(), schemaSql);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.AddErrorException(ex, string.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Попытаться дать права на директорию, где находится база данных
        /// </summary>
        private void TryGrantAccess()
        {
            // Only embedded databases get directory preparation; for a server database the method
            // returns without touching the file system.
            if (!targetClient.GetSettings().IsEmbedded)
            {
                return;
            }

            var directory = targetClient.GetSettings().GetDirectory();

            // An empty directory in the settings also skips preparation, and CreateDatabase then
            // runs without chmod.
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Recursively gives the owner and group read and write access, with execute on
            // directories through X, and removes all access for others; the path is quoted so
            // spaces survive argument splitting, and the wait is at most 2000 ms.
            var execStatus = ExecuteOsCommand("chmod", "-R u+rwX,g+rwX,o-rwx \"" + directory + "\"", 2000, out var output);

            // execStatus reflects only whether chmod started and finished within the timeout, not
            // its exit code; after a timeout the output in the message is empty.
            if (!execStatus)
            {
                throw new Exception("Failed to change access to face DB directory. Chmod output = " + output);
            }
        }

        /// <summary>
        /// Выполнить команду ОС и дождаться её завершения
        /// </summary>
        /// <param name="fileName">исполняемый файл</param>
        /// <param name="arguments">аргументы</param>
        /// <param name="timeout">время ожидания в мс</param>
        /// <param name="output">вывод команды</param>
        /// <returns>true, если команда завершилась за отведённое время</returns>
        private static bool ExecuteOsCommand(string fileName, string arguments, int timeout, out string output)
        {
            // Output stays empty on every false return.
            output = "";

            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.FileName = fileName;
                    process.StartInfo.Arguments = arguments;
                    process.StartInfo.UseShellExecute = false;
                    // Only standard output is read into output, and only after the process has
                    // exited.
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.EnableRaisingEvents = false;
                    process.StartInfo.StandardOutputEncoding = Encoding.UTF8;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();

                    // True means the process exited within the timeout, whatever its exit code.
                    if (process.WaitForExit(timeout))
                    {
                        output = process.StandardOutput.ReadToEnd();
                        return true;
                    }

                    // On timeout the process is killed and given up to 60000 ms to terminate
                    // before the method reports false.
                    process.Kill();
                    process.WaitForExit(60000);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.AddErrorException(ex, "Error in (" + fileName + " " + arguments + ")");
                return false;
            }
        }

        /// <summary>
        /// Проверить существование таблицы
        /// </summary>
        /// <param name="tableName">имя таблицы</param>
        /// <returns>результат проверки</returns>
        private static bool IsTableExists(string tableName, FbConnection connection)
        {
            try
            {
                // rdb$relations is Firebird's system table of tables and views, so one matching
                // row means the table exists.
                using (var command = new FbCommand("select * from rdb$relations where rdb$relation_name = @tableName;", connection))
                {
                    // Firebird stores unquoted identifiers in upper case, so the name is
                    // upper-cased invariantly before the comparison.
                    command.Parameters.AddWithValue("@tableName", tableName.ToUpperInvariant());

                    using (var reader = command.ExecuteReader())
                    {
                        return reader.Read();
                    }
                }
            }
            catch (Exception ex)
            {
                // A query error is reported as a missing table, which leads Initialize to attempt
                // creating it.
                ErrorLogger.AddErrorException(ex, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Создать таблицу в базе данных
        /// </summary>
        /// <param name="tableName">название таблицы</param>
        /// <param name="connection">подключенте к БД</param>
        /// <param name="columns">набор полей</param>
        private static void CreateTable(string tableName, FbConnection connection, Dictionary<string, string> columns)
        {
            // Builds the DDL by concatenation; e.g. columns {ID: CHAR(36), NAME: VARCHAR(100)} on
            // table T give "CREATE TABLE T (ID CHAR(36), NAME VARCHAR(100), " before the trim
            // below, and column order follows the dictionary's enumeration.
            var requestTableCreate = @"CREATE TABLE " + tableName + " (";
            foreach (var colName in columns.Keys)
                requestTableCreate += colName + " " + columns[colName] + ", ";
            // Drops the trailing ", "; with an empty map it removes " (" instead, the statement
            // becomes invalid, and the calling Create method's catch reports false.
            requestTableCreate = requestTableCreate.Remove(requestTableCreate.Length - 2, 2);
            requestTableCreate += ");";
            new FbCommand(requestTableCreate, connection).ExecuteNonQuery();
        }

        /// <summary>
        /// Проверить наличие необходимых полей в таблице. Создать, если какого-то поля не хватает.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="tableName"></param>
        /// <param name="pairs"></param>
        private void CheckTableFieldsAndCreateMissing(FbConnection connection, string tableName, Dictionary<string, string> pairs)
        {
            // If reading the fields fails, this list is empty and every expected column is treated
            // as missing.
            var tableFields = GetTableFields(tableName, connection);
            var missingFields = new Dictionary<string, string>();

            foreach (var field in pairs.Keys)
            {
                // Keys are trimmed and upper-cased to match the normalized names from
                // GetTableFields, while the original key is kept for the ALTER statement.
                var fieldName = field.Trim().ToUpper();

                if (System.Globalization.CultureInfo.CurrentUICulture.Name == "tr-TR")
                {
                    //в культуре tr-TR ToUpper переводит 'i' в 'İ' (код 304 в UNICODE), а имена полей в БД содержат 'I'
                    fieldName = fieldName.Replace('İ', 'I');
                }

                // The list lookup is exact and case-sensitive, which is why both sides are
                // upper-cased.
                if (!tableFields.Contains(fieldName))
                {
                    missingFields.Add(field, pairs[field]);
                }
            }

            if (!missingFields.Any())
            {
                return;
            }

            // All missing columns are added in one ALTER TABLE before any index is attempted,
            // since an index expression can only refer to existing columns.
            AddMissingFields(connection, tableName, missingFields);

            foreach (var field in missingFields.Keys)
            {
                // Each added column name is passed as an index expression, so an index is created
                // only when that exact name is listed for the table in the column map.
                CreateIndexIfNotExist(connection, tableName, field);
            }
        }

        private static void AddMissingFields(FbConnection connection, string tableName, Dictionary<string, string> missingFields)
        {
            ErrorLogger.AddDebugMessage("The header of the database table " + tableName + " does not match the latest version. Modifying the table.");

            //Обновить схему таблице БД
            var requestFieldCreate = $@"ALTER TABLE {tableName.ToUpperInvariant()} " +
                              string.Join(", ", missingFields.Select(x => "ADD " + x.Key + " " + x.Value));

            // One statement with a clause per column; e.g. {AGE: INTEGER, NOTE: VARCHAR(50)} on
            // table t gives "ALTER TABLE T ADD AGE INTEGER, ADD NOTE VARCHAR(50)". Failures are
            // not caught here.
            using (var cmd = new FbCommand(requestFieldCreate, connection))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Создать индекс участания для выборочной поисковой обработки. Создать при отсутствии.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="groupTableName"></param>
        /// <param name="indexExpression"></param>
        private static void CreateIndexIfNotExist(FbConnection connection, string groupTableName, string indexExpression)
        {
            try
            {
                // Only expressions listed for this table in the column map are indexed; all others
                // return without any change.
                if (!DbTableNames.GetTableColumnMap()[groupTableName].Contains(indexExpression))
                {
                    return;
                }

                // Looking up an index by its expression keeps repeated startups from creating
                // duplicate indexes.
                if (CheckIndexExists(connection, groupTableName, indexExpression))
                {
                    return;
                }

                // A Guid in N format has 32 hex digits; dropping the first 3 and prefixing "ia"
                // gives a random 31-character name.
                var indexName = "ia" + Guid.NewGuid().ToString("N").ToLowerInvariant().Substring(3);

                var createCommand = new FbCommand(string.Empty, connection);

                // The expression is wrapped in parentheses here, and this is the text
                // CheckIndexExists compares against.
                createCommand.CommandText = $"CREATE INDEX {indexName} ON {groupTableName} COMPUTED BY ({indexExpression});";

                createCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed index never fails table creation or
                // Initialize.
                ErrorLogger.AddErrorException(ex, $"Error while creating index for {indexExpression} in {groupTableName}");
            }
        }

        /// <summary>
        /// Проверить есть ли индекс участия с выражениме расчета expression
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="groupTableName"></param>
        /// <param name="indexExpression"></param>
        /// <returns></returns>
        private static bool CheckIndexExists(FbConnection connection, string groupTableName, string indexExpression)
        {
            var checkCommand = new FbCommand(string.Empty, connection);

            checkCommand.CommandText = @"SELECT RDB$INDEX_NAME FROM RDB$INDICES WHERE RDB$RELATION_NAME=@tableName " +
                                       @"AND RDB$EXPRESSION_SOURCE=@expression AND RDB$UNIQUE_FLAG is null;";
            checkCommand.Parameters.AddWithValue("@tableName", groupTableName);
            // The expression is wrapped the same way as in CREATE INDEX so the text comparison can
            // match; the table name is compared exactly as given, and query errors propagate to
            // the caller's catch.
            checkCommand.Parameters.AddWithValue("@expression", "(" + indexExpression + ")");

            using (var reader = checkCommand.ExecuteReader())
            {
                return reader.Read();
            }
        }

        /// <summary>
        /// Получить список полей таблицы.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="connection"></param>
        /// <returns></returns>
        private static List<String> GetTableFields(string tableName, FbConnection connection)
        {
            try
            {
                var fields = new List<String>();

                using (var cmd = new FbCommand(
                    "SELECT RDB$FIELD_NAME FROM RDB$RELATION_FIELDS rf WHERE rf.RDB$RELATION_NAME = @tableName", connection))
                {
                    // The table name is passed as given, unlike IsTableExists which upper-cases
                    // it, so it must already match the stored case.
                    cmd.Parameters.AddWithValue("@tableName", tableName);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var fieldName = reader.GetString(0);
                            // RDB$FIELD_NAME is a fixed-width CHAR padded with spaces; removing
                            // the spaces and upper-casing yields keys comparable with the
                            // normalized expected names.
                            fieldName = fieldName.Replace(" ", "").ToUpper();
                            fields.Add(fieldName);
                        }
                    }
                }

                return fields;
            }
            catch (Exception ex)
            {
                ErrorLogger.AddErrorException(ex, string.Empty);
                return new List<string>();
            }
        }

        /// <summary>
        /// Преобразовать цвет в инт.
        /// </summary>
        /// <param name="alpha"></param>
        /// <param name="red"></param>
        /// <param name="green"></param>
        /// <param name="blue"></param>
        /// <returns></returns>
        private static int ToAlpha(int alpha, int red, int green, int blue)
        {
            // Packs four channels in ARGB order; with alpha 255 the top bit is set and the int is
            // negative, e.g. (255, 0, 255, 0) is 0xFF00FF00 = -16711936 and (255, 255, 0, 0) is
            // 0xFFFF0000 = -65536. Inputs are not masked, so values above 255 spill into the next
            // channel.
            return alpha << 24 | red << 16 | green << 8 | blue;
        }
    }
}
