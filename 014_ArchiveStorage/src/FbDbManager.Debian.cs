/*
 * Persists buffered archive records into per-logical-drive Firebird databases and answers event,
 * frame-part, link and fragment queries against them. SaveTable drains one record queue, resolves
 * or creates the database for the record's source, confirms the table and commits the records in
 * batched transactions. Each read resolves the file path, opens through the retrying OpenDatabase,
 * confirms table and plates schema, filters with column-indexed RawQueryOptions and materializes
 * rows through CoreEventFactory. Existence caches are guarded by LockKnownDatabases, and
 * DeleteTable clears them before dropping the file. Embedded or local storage checks files on
 * disk, while a remote server is probed by connecting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Gardalor;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Search;
using Gardalor.Util;
using FirebirdSql.Data.FirebirdClient;

namespace ArchiveStorage
{
    public partial class FirebirdDbManager : DataSaverBase
    {
        /// <summary>
        /// Static, so shared by every instance: stamped with the current TickCount by
        /// IncreaseLastException when it is zero, restamped there once its windows pass, and reset
        /// to zero by each successful open.
        /// </summary>
        private static int LastExceptionTicks = 0;
        /// <summary>
        /// TickCount of the last successful open across all instances; IncreaseLastException
        /// restamps LastExceptionTicks only once this value is also old enough.
        /// </summary>
        private static int OpenDbLastTicks = 0;
        /// <summary>
        /// Guards m_knownTables and m_initializedDatabaseFilePathList; the lock is held only around
        /// collection access, never across a database round trip, so a slow check does not hold up
        /// other callers.
        /// </summary>
        private readonly object LockKnownDatabases = new object();
        private readonly ArchiveConfig m_archiveConfig;

        // First Guid is Archive Logic Drive ID
        private readonly Dictionary<Guid, string> m_mapLDriveIdToDbCeName = new Dictionary<Guid, string>();

        /// <summary>
        /// Table names SaveTable has already confirmed or created, keyed by the same source id as
        /// m_mapLDriveIdToDbCeName; read and written only by SaveTable and DeleteTable, and kept
        /// apart from m_knownTables.
        /// </summary>
        private readonly Dictionary<Guid, List<string>> m_dbTableExistsKnown = new Dictionary<Guid, List<string>>();

        /// <summary>
        /// Consulted after each table check on the write path and on most reads; a false result
        /// makes the caller give up with an empty or failed result.
        /// </summary>
        private readonly PlatesSchemaUpdater m_platesSchemaUpdater = new PlatesSchemaUpdater();
        /// <summary>
        /// Per database id, names of tables and other objects (such as the track search procedure)
        /// that EnsureTablePrepared or EnsureIndexCreated found in the database; a name is added
        /// only after the database confirms it and stays until DeleteTable drops the whole entry.
        /// </summary>
        private readonly Dictionary<Guid, List<string>> m_knownTables = new Dictionary<Guid, List<string>>();
        /// <summary>
        /// File paths already known to hold a usable database, so IsDbExists can skip the disk
        /// check or test connection; DeleteTable removes a path before its file is dropped.
        /// </summary>
        private readonly List<string> m_initializedDatabaseFilePathList = new List<string>();
        private readonly ArchiveCommon.ArchiveSettings m_archiveSettings;
        private readonly FramePartSearcher m_framePartSearcher;
        private readonly string environment;

        /// <summary>
        /// The base receives a display name that embeds the environment, which also becomes
        /// InstanceName and so is one input to ArchiveTable.GetFullFilePath for every database path
        /// built here.
        /// </summary>
        public FirebirdDbManager(ILogicDriveService aLogicDriveService, ArchiveConfig aCf, string environment,
                                 ArchiveCommon.ArchiveSettings aArchiveSettings)
            : base(aLogicDriveService, "Firebird (" + environment + ")")
        {
            // The frame-part searcher reports completion through searcher_OnFinish, which logs
            // either the error or the message together with the archive id.
            m_framePartSearcher = new FramePartSearcher(new Action<string, Guid, InteractiveSearchParams, Exception>(searcher_OnFinish));
            m_archiveConfig = aCf;
            this.environment = environment;
            m_archiveSettings = aArchiveSettings;
        }

        public string InstanceName
        {
            get { return environment; }
        }

        /// <summary>
        /// Failures go to the general error log; successful completions go as info to the
        /// ArchiveServerSelects logger, the same logger the link and fragment lookups write to.
        /// </summary>
        private void searcher_OnFinish(string message, Guid archiveId, InteractiveSearchParams searchParams, Exception error)
        {
            if (error != null)
                ArchiveCommon.LogManager.TryToLog(error, message + ", archive " + archiveId);
            else
                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").Info(message + ", archive " + archiveId);
        }

        /// <summary>
        /// Tracks when open failures began. The first failure after a success stamps
        /// LastExceptionTicks; after that it is restamped only when TimeHelper.IsTimeElapsed
        /// reports both its own window (60000) and the window since the last successful open
        /// (180000) as passed, so a long outage gets a fresh stamp at most once per window.
        /// </summary>
        static void IncreaseLastException()
        {
            if (LastExceptionTicks == 0)
            {
                LastExceptionTicks = System.Environment.TickCount;
            }
            if (ArchiveCommon.TimeHelper.IsTimeElapsed(LastExceptionTicks, 60000) && ArchiveCommon.TimeHelper.IsTimeElapsed(OpenDbLastTicks, 180000))
            {
                LastExceptionTicks = System.Environment.TickCount;
            }
        }

        /// <summary>
        /// Opens a connection, retrying only on IOException; any other exception is rethrown at
        /// once. The pause runs after every failed attempt, including the last, so with the
        /// defaults ten IOExceptions mean ten attempts and ten SleepSmart(30) pauses before the
        /// generic exception is thrown.
        /// </summary>
        static FbConnection OpenDatabase(string ceSources, int maxNoTries = 10, int noTriesPause = 30)
        {
            var cur = 0;
            IOException fileException = null;

            do
            {
                try
                {
                    var conn = new FbConnection(ceSources);
                    conn.Open();
                    // Stamping the success time and clearing LastExceptionTicks lets
                    // IncreaseLastException start its failure tracking over from this moment.
                    OpenDbLastTicks = System.Environment.TickCount;
                    LastExceptionTicks = 0;
                    return conn;
                }
                catch (IOException ex)
                {
                    ArchiveCommon.LogManager.TryToLog(ex, "OPEN DATABASE FILE EXCEPTION");
                    // Only the first attempt's IOException is kept; it is logged once more, with
                    // the blocked-file message, after all retries fail.
                    if (cur == 0)
                    {
                        fileException = ex;
                    }
                    IncreaseLastException();
                }
                catch (Exception)
                {
                    // Non-IO failures still update the failure timestamp before propagating to the
                    // caller unchanged, without any retry.
                    IncreaseLastException();
                    throw;
                }

                ++cur;
                ThreadUtils.SleepSmart(noTriesPause);
            } while (cur < maxNoTries);

            if (fileException != null)
            {
                ArchiveCommon.LogManager.TryToLog(fileException, "The database file is blocked, possibly antivirus." +
                                                                 "Failed to access the file.");
            }

            // Reached only when every attempt threw IOException; the caller sees a plain Exception
            // rather than the IOException itself.
            throw new Exception("OPEN DATABASE FILE UNKNOWN ERROR");
        }

        /// <summary>
        /// Строка подключения к БД для обычной работы.
        /// Таймаут и мин. и макс. количество соединений в пуле берутся из конфига
        /// </summary>
        private string DbConStrFirstOperation(string filePath, bool useConnectionPool = true)
        {
            // Embedded and local storage open the caller's path directly. A remote server keeps
            // only the file name and places it under the configured DatabaseStoragePath, so for a
            // remote setup the directory part of filePath is ignored and two paths with the same
            // file name in different directories name the same remote database.
            var csbConSourceStr = new FbConnectionStringBuilder
            {
                ServerType = FbServerType.Default,
                Port = m_archiveConfig.FirebirdConfig.Port,
                DataSource = m_archiveConfig.FirebirdConfig.Ip,
                UserID = m_archiveConfig.FirebirdConfig.User,
                Password = m_archiveConfig.FirebirdConfig.Password
            };

            // The same pair of flags selects direct-path mode here and in every existence, create,
            // drop and path check of this class.
            if (m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage)
            {
                csbConSourceStr.Database = filePath;
            }
            else
            {
                csbConSourceStr.Database = Path.Combine(m_archiveConfig.FirebirdConfig.DatabaseStoragePath, Path.GetFileName(filePath));
            }

            csbConSourceStr.Charset = "UTF8";
            csbConSourceStr.ConnectionTimeout = m_archiveConfig.FirebirdConfig.ConnectionTimeoutSeconds;
            csbConSourceStr.ConnectionLifeTime = m_archiveConfig.FirebirdConfig.ConnectionLifeTimeSeconds;
            csbConSourceStr.Dialect = 3;

            // DropDatabaseFile passes false so the drop runs over an unpooled connection; every
            // other caller goes through OpenConnection and takes the configured pool settings,
            // which may themselves turn pooling off.
            if (useConnectionPool)
            {
                csbConSourceStr.Pooling = m_archiveConfig.FirebirdConfig.Pooling;
                csbConSourceStr.MinPoolSize = m_archiveConfig.FirebirdConfig.MinPoolSize;
                csbConSourceStr.MaxPoolSize = m_archiveConfig.FirebirdConfig.MaxPoolSize;
            }
            else
            {
                csbConSourceStr.Pooling = false;
            }

            csbConSourceStr.PacketSize = 16384;
            return csbConSourceStr.ToString();
        }

        /// <summary>
        /// Every read and write opens through here, with pooling, ten attempts and a pause of 30
        /// between IOException retries; exceptions other than IOException reach the caller on the
        /// first attempt.
        /// </summary>
        public FbConnection OpenConnection(string filePath)
        {
            return OpenDatabase(DbConStrFirstOperation(filePath, true), 10, 30);
        }

        /// <summary>
        /// Resets the failure marker that CheckUnrecoverableDatabaseError sets to the current
        /// TickCount when a corruption error is seen.
        /// </summary>
        public void ClearFailureState()
        {
            IdleTimeout = 0;
        }

        /// <summary>
        /// Returns whether the table for fbTable exists, without ever creating it. A cached hit
        /// avoids the database round trip; a miss asks the database and caches only a positive
        /// answer, so a missing table is asked about again on every call until it appears.
        /// </summary>
        protected bool EnsureTablePrepared(FbCommand cmd, Guid dbId, ArchiveTable fbTable)
        {
            var isExists = false;

            // The per-database list is created on first use, so the later Add can index
            // m_knownTables[dbId] under the lock without a key check.
            lock (LockKnownDatabases)
            {
                if (!m_knownTables.ContainsKey(dbId))
                {
                    m_knownTables.Add(dbId, new List<string>());
                }
                if (m_knownTables[dbId].Contains(fbTable.GetTnName()))
                {
                    isExists = true;
                }
            }

            if (!isExists)
            {
                if (fbTable.CheckDbTableExists(cmd))
                {
                    lock (LockKnownDatabases)
                    {
                        m_knownTables[dbId].Add(fbTable.GetTnName());
                    }
                    isExists = true;
                }
            }

            return isExists;
        }

        /// <summary>
        /// Проверяет, существует ли объект БД с заданным именем
        /// </summary>
        /// <param name="cmd">Команда, через которую выполняется проверка</param>
        /// <param name="dbId">ID БД</param>
        /// <param name="fbInitTable">таблица, через которую выполняется проверка</param>
        /// <param name="fbTableName">Название для ключа в Dictionary</param>
        protected bool EnsureIndexCreated(FbCommand cmd, Guid dbId, ArchiveTable fbInitTable, string fbTableName)
        {
            // Same cache-then-query pattern as EnsureTablePrepared, but keyed by an explicit
            // object name handed to CheckDbTableExists; SearchForMovingObjectTrajectories passes
            // the track search procedure name and installs the procedure when this returns false.
            // These names share one list with the table names in m_knownTables.
            var isExists = false;

            lock (LockKnownDatabases)
            {
                if (m_knownTables.ContainsKey(dbId) == false)
                {
                    m_knownTables.Add(dbId, new List<string>());
                }

                if (m_knownTables[dbId].Contains(fbTableName))
                {
                    isExists = true;
                }
            }

            if (isExists == false)
            {
                if (fbInitTable.CheckDbTableExists(cmd, fbTableName))
                {
                    lock (LockKnownDatabases)
                    {
                        m_knownTables[dbId].Add(fbTableName);
                    }

                    isExists = true;
                }
            }

            return isExists;
        }

        /// <summary>
        /// Answers whether a database is usable for a path and caches positive answers. Embedded or
        /// local storage checks the file on disk; a remote setup opens and closes a connection,
        /// which through OpenDatabase can take up to ten attempts. Negative answers are never
        /// cached, so a missing database is probed again next time.
        /// </summary>
        private bool IsDbExists(string ceSources)
        {
            if (m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage)
            {
                lock (LockKnownDatabases)
                {
                    if (m_initializedDatabaseFilePathList.Contains(ceSources))
                    {
                        return true;
                    }
                }

                var isFileExists = File.Exists(ceSources);
                if (isFileExists)
                {
                    lock (LockKnownDatabases)
                    {
                        if (!m_initializedDatabaseFilePathList.Contains(ceSources))
                        {
                            m_initializedDatabaseFilePathList.Add(ceSources);
                        }
                    }
                }

                return isFileExists;
            }

            // Remote branch: any failure to connect, including the final exception thrown by
            // OpenDatabase, is swallowed and yields false.
            var isInitialized = false;
            lock (LockKnownDatabases)
            {
                if (m_initializedDatabaseFilePathList.Contains(ceSources))
                {
                    isInitialized = true;
                }
            }

            if (isInitialized == false)
            {
                var isSuccessfulConnected = false;
                try
                {
                    using (OpenConnection(ceSources))
                    {
                    }
                    // Optional pause after a successful probe, controlled by RetryDelayMs; zero or
                    // less skips it. The same pause follows the probes in IsDatabaseAvailable and
                    // IsDatabaseReachable.
                    if (RetryDelayMs > 0)
                    {
                        Thread.Sleep(RetryDelayMs);
                    }
                    isSuccessfulConnected = true;
                }
                catch (Exception)
                {
                }
                if (isSuccessfulConnected)
                {
                    isInitialized = true;
                    lock (LockKnownDatabases)
                    {
                        if (!m_initializedDatabaseFilePathList.Contains(ceSources))
                        {
                            m_initializedDatabaseFilePathList.Add(ceSources);
                        }
                    }
                }
            }

            return isInitialized;
        }

        // Создать БД и проверить её доступность
        public bool TryCreateDatabase(string sourcePath)
        {
            try
            {
                // Creates a new database and confirms it. For local storage a missing target
                // directory is handed to AddDirectoryToWait before the create call. CreateDatabase
                // runs with page size 16384, forced writes on and overwrite off, so an existing
                // file makes it fail; every exception is logged and returned as false, and a
                // successful create is confirmed through IsDatabaseAvailable.
                if (m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage)
                {
                    if (!Directory.Exists(Path.GetDirectoryName(sourcePath)))
                    {
                        var fileDir = Path.GetDirectoryName(sourcePath);
                        m_archiveSettings.AddDirectoryToWait(fileDir);
                    }
                }

                FbConnection.CreateDatabase(DbConStrFirstOperation(sourcePath, true), 16384, true, false);
                return IsDatabaseAvailable(sourcePath);
            }
            catch (Exception e)
            {
                ArchiveCommon.LogManager.TryToLog(e, "Could not create database: " + sourcePath);
                return false;
            }
        }

        // открыть, без создания
        public bool IsDatabaseAvailable(string ceSources)
        {
            // Checks without creating: for embedded or local storage only the file's presence
            // counts and no connection is tried, so an unreadable file still returns true; a
            // remote setup must open and close a connection.
            if (m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage)
            {
                return File.Exists(ceSources);
            }

            try
            {
                using (OpenConnection(ceSources))
                {
                }
                if (RetryDelayMs > 0)
                {
                    Thread.Sleep(RetryDelayMs);
                }
                return true;
            }
            catch (Exception exero)
            {
                ArchiveCommon.LogManager.TryToLog(exero, "arofgofgo");
            }

            return false;
        }

        // Проверяет, существует ли ФАЙЛ - делает попытку подключения, если файл есть, но он битый - выдаст false
        public bool IsDatabaseReachable(string ceSources)
        {
            // Same outcome as IsDatabaseAvailable: a file check for local storage and a test
            // connection for a remote one, with connection failures logged and returned as false.
            try
            {
                if (m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage)
                {
                    return File.Exists(ceSources);
                }

                using (OpenConnection(ceSources))
                {
                }
                if (RetryDelayMs > 0)
                {
                    Thread.Sleep(RetryDelayMs);
                }

                return true;
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.TryToLog(ex, "aroupup");
            }

            return false;
        }

        /// <summary>
        /// Removes a database and reports whether it is gone. Pools are cleared first so pooled
        /// connections do not keep the database open during the drop, and the drop itself uses an
        /// unpooled connection string.
        /// </summary>
        public bool DropDatabaseFile(string ceSources)
        {
            try
            {
                // Clearing runs only when pooling is configured, and a failure here is only
                // logged, so the drop is still attempted.
                if (m_archiveConfig.FirebirdConfig.Pooling == true)
                {
                    FbConnection.ClearAllPools();
                }
            }
            catch (Exception exe)
            {
                ArchiveCommon.LogManager.TryToLog(exe, "adfkdlogpgf");
            }

            try
            {
                // The server-side drop runs for any remote setup, and for local storage only when
                // the file exists. A failed drop ends a remote call with false; local storage logs
                // it and goes on to delete the file directly.
                if (!m_archiveConfig.FirebirdConfig.IsEmbedded &&
                    !m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage ||
                    File.Exists(ceSources))
                {
                    FbConnection.DropDatabase(DbConStrFirstOperation(ceSources, false));
                }
            }
            catch (Exception exc)
            {
                ArchiveCommon.LogManager.TryToLog(exc, "ardr");
                if (!m_archiveConfig.FirebirdConfig.IsEmbedded &&
                    !m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage)
                {
                    return false;
                }
            }

            // A remote drop that did not throw counts as success; the file checks below apply only
            // to local storage.
            if (!m_archiveConfig.FirebirdConfig.IsEmbedded && !m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage)
            {
                return true;
            }

            // Local storage: whatever the drop did, the file is deleted if still present, and the
            // result is whether it is now gone. An exception from File.Delete is not caught here
            // and reaches the caller.
            if (File.Exists(ceSources))
            {
                File.Delete(ceSources);
            }

            return !File.Exists(ceSources);
        }

        /// <summary>
        /// Drains one buffered queue into the database. Because &amp;&amp; binds tighter than ||,
        /// the first test returns false when dbId is absent from Buffers (table stays null), when
        /// the queue name is absent, or when the stored queue is null. Saving needs an ArchiveTable
        /// at the head of the queue; a head record of any other type is dequeued and the method
        /// returns false.
        /// </summary>
        protected override bool SaveTable(Guid dbId, string dbTableName)
        {
            RecentFrameQueue table = null;
            if (Buffers.ContainsKey(dbId) && !Buffers[dbId].TryGetValue(dbTableName, out table) || table == null)
            {
                ArchiveCommon.LogManager.DoSmartLog("aruyuy " + dbId.ToString("N") + " " + dbTableName);
                return false;
            }
            var csFilePath = String.Empty;
            try
            {
                // The clear time is stamped before anything else, so an empty queue, which returns
                // true right away, still counts as cleared.
                table.SetLastClearedAt(DateTime.UtcNow);
                if (table.GetFrames().Count < 1)
                {
                    return true;
                }
                // The first record is dequeued before its type is checked.
                var rec = table.GetFrames().Dequeue();
                if (rec is ArchiveTable)
                {
                    var atableRecord = rec as ArchiveTable;

                    // First record from a source in this manager's lifetime: resolve the drive
                    // config, build the file path and open or create the database. Only after that
                    // succeeds are the path and an empty table list cached, so a failed attempt is
                    // repeated on the next call. csFilePath is filled only here, so the corruption
                    // log below names a file only when this call resolved the path.
                    if (!m_mapLDriveIdToDbCeName.ContainsKey(atableRecord.SrcId))
                    {
                        var alDriveConf = logicDriveService.GetDriveConfig(atableRecord.SrcId);
                        if (alDriveConf == null)
                        {
                            ArchiveCommon.LogManager.DoSmartLog("arfgdksuw");
                            return false;
                        }

                        csFilePath = ArchiveTable.GetFullFilePath(alDriveConf.ArchiveBaseDirectory,
                                                                  atableRecord.SrcId, InstanceName);
                        // An existing database is used as is; only a missing one is created, and
                        // failing to do either ends the save with false.
                        if (!IsDatabaseAvailable(csFilePath) && !TryCreateDatabase(csFilePath))
                        {
                            ArchiveCommon.LogManager.DoSmartLog("arrttrtrfgdksuw");
                            return false;
                        }

                        m_mapLDriveIdToDbCeName.Add(atableRecord.SrcId, csFilePath);
                        m_dbTableExistsKnown.Add(atableRecord.SrcId, new List<string>());
                    }

                    // The save time added to Statistics spans the open, the table checks and all
                    // transactions, in TickCount milliseconds, up to the disposal of the
                    // connection.
                    var tNow = Environment.TickCount;

                    using (var conn = OpenConnection(m_mapLDriveIdToDbCeName[atableRecord.SrcId]))
                    {
                        // Table creation is attempted once per source and table name: a missing
                        // table is created and then checked again, and only a confirmed table is
                        // cached. If the second check still fails the save returns false.
                        if (!m_dbTableExistsKnown[atableRecord.SrcId].Contains(atableRecord.GetTnName()))
                        {
                            using (var cmd1 = new FbCommand("", conn))
                            {
                                if (!atableRecord.CheckDbTableExists(cmd1))
                                {
                                    atableRecord.CreateDbTable(cmd1);
                                }

                                if (atableRecord.CheckDbTableExists(cmd1))
                                {
                                    m_dbTableExistsKnown[atableRecord.SrcId].Add(atableRecord.GetTnName());
                                }
                                else
                                {
                                    return false;
                                }

                                atableRecord.ClearParameters(cmd1);
                            }
                        }

                        // The plates schema is checked on every save, after the table check and
                        // before any row is written.
                        if (!m_platesSchemaUpdater.EnsurePlatesSchema(atableRecord, conn, dbId))
                        {
                            return false;
                        }

                        // regBegin counts the records present when saving starts, including the
                        // one already dequeued: 2500 queued records leave 2499 after the first
                        // Dequeue, so regBegin is 2500. The outer loop stops once regsSaved
                        // reaches it, which also keeps the last record, still held in atableRecord
                        // after the queue empties, from being written a second time.
                        var regBegin = table.GetFrames().Count + 1;
                        var regsSaved = 0;

                        if (!Statistics.ContainsKey(dbTableName))
                        {
                            Statistics.Add(dbTableName, new DataSaverBase.SaveStatistics());
                            Statistics[dbTableName].TableName = dbTableName;
                            Statistics[dbTableName].LastResetTick = Environment.TickCount;
                        }

                        // Each pass opens one transaction and feeds records through a single
                        // reserved command. The count is tested after it is incremented, so a
                        // transaction takes up to 1001 records and carries the next dequeued
                        // record into the following pass. With 2500 records the passes hold 1001,
                        // 1001 and 498, the last ending when the queue is empty with regsSaved
                        // equal to regBegin.
                        do
                        {
                            var regsInTransaction = 0;

                            // Считываем все записи очереди и сохраняем их в одной транзакции
                            using (FbTransaction trans = conn.BeginTransaction())
                            {
                                using (var cmd1 = new FbCommand("", conn, trans))
                                {
                                    atableRecord.ReserveParametrs(cmd1);

                                    do
                                    {
                                        atableRecord.UpdateParametrs(cmd1);
                                        ++regsInTransaction;
                                        ++regsSaved;

                                        if (table.GetFrames().Count < 1)
                                        {
                                            break;
                                        }
                                        // A dequeued entry that is not an ArchiveTable becomes
                                        // null, which ends both loops; the records before it in
                                        // the current transaction are still committed.
                                        atableRecord = table.GetFrames().Dequeue() as ArchiveTable;
                                    } while (atableRecord != null && regsInTransaction <= 1000);
                                }

                                // One commit per pass; an exception before it disposes the
                                // transaction uncommitted, earlier passes stay committed, and the
                                // catch below returns false.
                                trans.Commit();
                            }

                            Statistics[dbTableName].TransactionCount++;
                            Statistics[dbTableName].SaveCount += regsInTransaction;
                        } while (atableRecord != null && regsSaved < regBegin);
                    }
                    Statistics[dbTableName].SaveTime += (Environment.TickCount - tNow);
                    return true;
                }
            }
            catch (Exception exc)
            {
                // Only a message holding all three phrases tested by DbCheckBroken goes to the
                // UnrecoverableDbError log; every failure is also logged with the database and
                // table ids. Unlike the read methods, this path does not set IdleTimeout.
                if (DbCheckBroken(exc))
                {
                    ArchiveCommon.LogManager.GetLogger("UnrecoverableDbError").TryToLog(exc, "Database " + csFilePath +
                                                                                             " broken, repair is needed using GFIX");
                }
                ArchiveCommon.LogManager.TryToLog(exc, String.Format("FbDbManager -> SaveOneTableData, dbId={0}, dbTableName={1}", dbId, dbTableName));
            }
            return false;
        }

        /// <summary>
        /// Reads unified log events for one drive into events and returns their count. Nothing is
        /// created: a missing drive config, a missing local file, an absent table or a failed
        /// plates check all return 0. num caps the rows taken from the cursor, so a Limit of zero
        /// or less reads no rows even though no SQL limit is set then.
        /// </summary>
        public override int FindUnifiedLogEvents(Guid dbId, FindUnifiedLogEventsOptions options, out List<CoreEvent> events)
        {
            events = new List<CoreEvent>();
            try
            {
                var num = options.Limit;
                var lDriveConfig = logicDriveService.GetDriveConfig(dbId);
                if (lDriveConfig == null)
                {
                    return 0;
                }

                var csFilePath = ArchiveTable.GetFullFilePath(lDriveConfig.ArchiveBaseDirectory, dbId, InstanceName);
                // For embedded or local storage a missing database ends the search with 0 instead
                // of creating one; remote setups go straight to connecting.
                if ((m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage) && !IsDbExists(csFilePath))
                {
                    return 0;
                }
                using (var con = OpenConnection(csFilePath))
                using (var cmd = new FbCommand("", con))
                {
                    var cbEqqUi = new RawQueryOptions();
                    var recOne = EventRecordConverter.ToUnifiedLogEvents(
                        ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(UnifiedLogEvent).GUID]));

                    if (EnsureTablePrepared(cmd, dbId, recOne) == false)
                    {
                        return 0;
                    }
                    if (!m_platesSchemaUpdater.EnsurePlatesSchema(recOne, con, dbId))
                    {
                        return 0;
                    }

                    // Early exits for empty selections. With Or between type and category, only
                    // both being empty returns 0; with any other comparison type, emptiness of any
                    // one of channels, categories, event types, initiator types or initiators
                    // returns 0. For example, Or with no categories but one event type goes on to
                    // query.
                    var isChannelsEventsCatOrNull = options.SelectedCategories.Nothing && options.SelectedEventTypes.Nothing
                                                    && options.TypeAndCategoryComparisonType == ComparisonType.Or;

                    var isChannelsNull = options.SelectedChannels.Nothing
                                         || options.SelectedCategories.Nothing
                                         || options.SelectedEventTypes.Nothing
                                         || options.SelectedInitiatorTypes.Nothing
                                         || options.SelectedInitiators.Nothing;

                    var isChannelsEventsCatAndNull = isChannelsNull
                                                     && options.TypeAndCategoryComparisonType != ComparisonType.Or;

                    if (isChannelsEventsCatOrNull || isChannelsEventsCatAndNull)
                    {
                        return 0;
                    }

                    // Column 0 takes the time bounds. A requested StartTime and the archive start
                    // time are both added as lower bounds, and when GetArchiveStartTime returns
                    // null a fixed UTC floor takes its place.
                    if (options.StartTime != null)
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual, options.StartTime.Value);
                    }

                    // Here the selected event type ids are the ids handed to GetArchiveStartTime
                    // for its per-channel minimum.
                    DateTime? minMaxTimeInDb = GetArchiveStartTime(dbId, logicDriveService, options.SelectedEventTypes.Items);
                    if (minMaxTimeInDb != null)
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual, minMaxTimeInDb.Value);
                    }
                    else
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual,
                                              new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                    }

                    if (options.FinishTime != null)
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.SmallerOrEqual, options.FinishTime.Value);
                    }

                    // Channels (column 1), initiator types (column 4) and initiators (column 5)
                    // become selection comparisons; the comment filter on column 2 is a Containing
                    // match and applies only to non-empty text.
                    Gardalor.Common.RawQueryOptionsExtensions.AddSelectionComparisons(cbEqqUi, 1,
                                        ArchiveDbDataComparisonTypes.Equal, options.SelectedChannels);

                    if (!string.IsNullOrEmpty(options.Comment))
                    {
                        cbEqqUi.AddComparison(2, ArchiveDbDataComparisonTypes.Containing, options.Comment);
                    }

                    Gardalor.Common.RawQueryOptionsExtensions.AddSelectionComparisons(cbEqqUi, 4,
                                        ArchiveDbDataComparisonTypes.Equal,
                                        options.SelectedInitiatorTypes);
                    Gardalor.Common.RawQueryOptionsExtensions.AddSelectionComparisons(cbEqqUi, 5,
                                        ArchiveDbDataComparisonTypes.Equal, options.SelectedInitiators);

                    // Or groups the category (column 3) and event type (column 7) selections into
                    // one ComparisonBatch so a row may match either; otherwise each selection is
                    // added on its own.
                    if (options.TypeAndCategoryComparisonType == ComparisonType.Or)
                    {
                        var cbssGrUi = new Gardalor.Common.ComparisonBatch();
                        cbssGrUi.AddSelection(3, ArchiveDbDataComparisonTypes.Equal, options.SelectedCategories);
                        cbssGrUi.AddSelection(7, ArchiveDbDataComparisonTypes.Equal, options.SelectedEventTypes);
                        Gardalor.Common.RawQueryOptionsExtensions.AddComparisons(cbEqqUi, cbssGrUi);
                    }
                    else
                    {
                        Gardalor.Common.RawQueryOptionsExtensions.AddSelectionComparisons(cbEqqUi, 3,
                                            ArchiveDbDataComparisonTypes.Equal,
                                            options.SelectedCategories);
                        Gardalor.Common.RawQueryOptionsExtensions.AddSelectionComparisons(cbEqqUi, 7,
                                            ArchiveDbDataComparisonTypes.Equal, options.SelectedEventTypes);
                    }

                    if (options.Limit > 0)
                    {
                        cbEqqUi.Limit = options.Limit;
                    }

                    // Rows are ordered by column 0 in the direction set by IsSearchFromBegin; a
                    // backward search is reversed after reading so both directions return oldest
                    // first.
                    cbEqqUi.AddOrderBy(0, options.IsSearchFromBegin);

                    using (var rec = recOne.SelectWithOptionalFieldsAsCursor(cmd, cbEqqUi))
                    {
                        // Each row is copied out of the table object with ToRecordSet before the
                        // next ReadNextRow refills it, then materialized with optional fields.
                        while (num > 0 && recOne.ReadNextRow(rec))
                        {
                            var obj = EventRecordConverter.ToRecordSet(recOne);
                            var eve = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(UnifiedLogEvent).GUID], obj, true);
                            events.Add(eve);

                            num--;
                        }
                    }

                    if (!options.IsSearchFromBegin)
                    {
                        events.Reverse();
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exc)
            {
                // Thread interrupt and abort end the search quietly and return whatever was
                // collected; other exceptions may set IdleTimeout through
                // CheckUnrecoverableDatabaseError before being logged. On .NET Framework the
                // runtime re-raises ThreadAbortException at the end of its catch block.
                CheckUnrecoverableDatabaseError(exc);
                ArchiveCommon.LogManager.TryToLog(exc, String.Format("FbDbManager -> FindUnifiedLogEvents, dbId={0}", dbId));
            }
            return events.Count;
        }

        /// <summary>
        /// Unlike FindUnifiedLogEvents this starts from caller-supplied query options and always
        /// filters by the selected channels; the same num cap applies, so a Limit of zero or less
        /// returns no rows.
        /// </summary>
        public override int FindSpecialEvents(Guid srcId, FindSpecialEventsOptions opts, out List<CoreEvent> eventList)
        {
            eventList = new List<CoreEvent>();
            try
            {
                // The caller's options are cloned because the column indices are shifted in place
                // below, which would otherwise change the caller's object again on every call.
                RawQueryOptions query = opts.QueryOptions;
                if (query == null)
                {
                    query = new RawQueryOptions();
                }
                else
                {
                    query = ObjectCloner.CloneHelper.Clone<RawQueryOptions>(query);
                }

                int num = opts.Limit;
                ArchiveLogicDriveConfig driveConfig = logicDriveService.GetDriveConfig(srcId);
                if (driveConfig == null)
                {
                    return 0;
                }

                string filePath = ArchiveTable.GetFullFilePath(driveConfig.ArchiveBaseDirectory, srcId, InstanceName);
                if ((m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage) && !IsDbExists(filePath))
                {
                    return 0;
                }
                using (FbConnection con = OpenConnection(filePath))
                using (var cmd = new FbCommand("", con))
                {
                    // The table object is built from the selected type's event description, and
                    // NeedOptionalFields decides whether it carries the optional columns.
                    var table = EventRecordConverter.ToStoredEvents(
                        ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[opts.SelectedEventTypeId]),
                        opts.NeedOptionalFields);
                    if (EnsureTablePrepared(cmd, srcId, table) == false)
                    {
                        return 0;
                    }
                    if (!m_platesSchemaUpdater.EnsurePlatesSchema(table, con, srcId))
                    {
                        return 0;
                    }

                    // Caller indices count from the fifth column: each comparison, order-by key
                    // and update key is moved up by 4, so a caller's column 2 becomes column 6.
                    // This runs before the method adds its own comparisons on columns 0 to 3,
                    // which therefore stay unshifted.
                    foreach (List<RawQueryOptionsItem> item in query.Comparisons)
                    {
                        foreach (RawQueryOptionsItem item2 in item)
                        {
                            item2.ColIndex += 4;
                        }
                    }

                    var map = new Dictionary<int, bool>();
                    foreach (KeyValuePair<int, bool> item3 in query.OrderByMap)
                    {
                        map.Add(item3.Key + 4, item3.Value);
                    }
                    query.OrderByMap = map;
                    var map2 = new Dictionary<int, object>();
                    foreach (KeyValuePair<int, object> item4 in (Dictionary<int, object>)query.UpdateMap)
                    {
                        map2.Add(item4.Key + 4, item4.Value);
                    }
                    query.UpdateMap = map2;

                    List<int> list = new List<int>();
                    List<ArchiveDbDataComparisonTypes> list2 = new List<ArchiveDbDataComparisonTypes>();
                    List<object> list3 = new List<object>();
                    // The selected channels become one grouped comparison on column 1, one Equal
                    // entry per channel, passed as parallel lists of indices, comparison types and
                    // values.
                    for (int i = 0; i < opts.SelectedChannels.Items.Count; i++)
                    {
                        list.Add(1);
                        list2.Add(ArchiveDbDataComparisonTypes.Equal);
                        list3.Add(opts.SelectedChannels.Items[i]);
                    }

                    query.AddComparison(list, list2, list3);
                    // This exit for an empty type id or no channels comes only after the
                    // connection, table and schema checks have run.
                    if (opts.SelectedEventTypeId == Guid.Empty || opts.SelectedChannels.Nothing)
                    {
                        return 0;
                    }

                    if (opts.StartTime != null)
                    {
                        query.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual, opts.StartTime.Value);
                    }

                    // Unlike FindUnifiedLogEvents, the archive start time here is computed from
                    // the selected channel ids.
                    DateTime? minMaxTimeInDb = GetArchiveStartTime(srcId, logicDriveService, opts.SelectedChannels.Items);
                    if (minMaxTimeInDb != null)
                    {
                        query.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual,
                                            minMaxTimeInDb.Value);
                    }
                    else
                    {
                        query.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual,
                                            new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                    }

                    if (opts.FinishTime != null)
                    {
                        query.AddComparison(0, ArchiveDbDataComparisonTypes.SmallerOrEqual, opts.FinishTime.Value);
                    }
                    if (string.IsNullOrEmpty(opts.Comment) == false)
                    {
                        query.AddComparison(2, ArchiveDbDataComparisonTypes.Containing, opts.Comment);
                    }
                    Gardalor.Common.RawQueryOptionsExtensions.AddSelectionComparisons(query, 3, ArchiveDbDataComparisonTypes.Equal, opts.SelectedCategories);
                    if (opts.Limit > 0)
                    {
                        query.Limit = opts.Limit;
                    }

                    query.AddOrderBy(0, opts.IsSearchFromBegin);

                    // Without optional fields the plain SelectAsCursor is used, and
                    // materialization receives the same flag so it does not expect those fields.
                    using (FbDataReader rec = opts.NeedOptionalFields ? table.SelectWithOptionalFieldsAsCursor(cmd, query) : table.SelectAsCursor(cmd, query))
                    {
                        while (num > 0 && table.ReadNextRow(rec))
                        {
                            var obj = EventRecordConverter.ToRecordSet(table);
                            CoreEvent coreEvent = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[opts.SelectedEventTypeId], obj, opts.NeedOptionalFields);
                            eventList.Add(coreEvent);
                            num--;
                        }
                    }

                    if (!opts.IsSearchFromBegin)
                    {
                        eventList.Reverse();
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exc)
            {
                CheckUnrecoverableDatabaseError(exc);
                ArchiveCommon.LogManager.TryToLog(exc, string.Format("FbDbManager -> FindSpecialEvents, dbId={0}", srcId));
            }
            return eventList.Count;
        }

        /// <summary>
        /// Frame parts come only from the tracker trajectory search; without tracker parameters or
        /// with no channel parameters the result is an empty list and 0.
        /// </summary>
        public override int SearchFrameParts(Guid aLogicalDriveId, InteractiveSearchParams aParams, out List<FramePartLink> aList)
        {
            aList = new List<FramePartLink>();
            if (aParams.TrackerSearchParams != null && aParams.ChannelParams.Count > 0)
            {
                var list = SearchForMovingObjectTrajectoriesMult(aLogicalDriveId, aParams);
                aList = list;
                return aList.Count;
            }

            return 0;
        }

        /// <summary>
        /// Array form of SearchFrameParts, returning the count SearchFrameParts reported.
        /// </summary>
        public override int SearchFramePartsToArray(Guid aLogicalDriveId, InteractiveSearchParams aParams, out FramePartLink[] aArray)
        {
            int count = SearchFrameParts(aLogicalDriveId, aParams, out var list);
            aArray = list.ToArray();
            return count;
        }

        /// <summary>
        /// Pages through trajectory results for the first channel only. The requested count is
        /// raised twentyfold and each pass restarts 10 ms after the latest timestamp found.
        /// Example: objectsNum 5 sets a target of 100; passes continue until the list holds at
        /// least 100 or a pass finds nothing, so the list can exceed 100 by part of the last batch.
        /// The list is re-sorted after every pass.
        /// </summary>
        private List<FramePartLink> SearchForMovingObjectTrajectoriesMult(Guid aLogicalDriveId, InteractiveSearchParams aParams)
        {
            InteractiveSearchChannelParams tmpChannelParams = aParams.ChannelParams[0];
            DateTime tmpTimestamp = aParams.fromTime;
            int tmpNum = aParams.objectsNum;
            var list = new List<FramePartLink>();
            aParams.objectsNum = tmpNum * 20;
            while (list.Count < aParams.objectsNum)
            {
                List<FramePartLink> li;
                SearchForMovingObjectTrajectories(aLogicalDriveId, aParams.ChannelParams[0], aParams, out li);
                if (li.Count == 0)
                {
                    break;
                }

                // Moving the start 10 ms past the latest hit keeps the next pass from returning
                // the same rows again.
                DateTime lastFound = li.Max(obj => obj.timestmp) + TimeSpan.FromMilliseconds(10);
                aParams.ChannelParams[0] = new InteractiveSearchChannelParams
                {
                    Channel = tmpChannelParams.Channel,
                    FromTime = lastFound,
                    StartObject = tmpChannelParams.StartObject,
                    ToTime = tmpChannelParams.ToTime
                };
                aParams.fromTime = lastFound;
                list.AddRange(li);
                list = SearchCoordinator.SortFrameLinks(list);
            }

            // aParams belongs to the caller and was changed in place during paging, so its channel
            // parameters, fromTime and objectsNum are put back here.
            aParams.ChannelParams[0] = tmpChannelParams;
            aParams.fromTime = tmpTimestamp;
            aParams.objectsNum = tmpNum;

            return list;
        }

        /// <summary>
        /// Runs one trajectory query for one channel. objectsNum sets the initial capacity of li
        /// and, when zero, ends the call at once with an empty list. Preparation follows the read
        /// pattern: resolved path, confirmed table and plates schema, then the search procedure is
        /// installed if EnsureIndexCreated cannot find it. On any exception li is set to null and 0
        /// returned.
        /// </summary>
        private int SearchForMovingObjectTrajectories(
            Guid srcId
            , InteractiveSearchChannelParams selParams
            , InteractiveSearchParams searchParams
            , out List<FramePartLink> li)
        {
            try
            {
                li = new List<FramePartLink>(searchParams.objectsNum);
                int num = searchParams.objectsNum - li.Count;
                if (num == 0)
                {
                    return searchParams.objectsNum;
                }

                string filePath = GetFullFilePath(srcId);
                if (filePath == null)
                {
                    return 0;
                }

                using (FbConnection conn = OpenConnection(filePath))
                using (var cmd = new FbCommand("", conn))
                {
                    var trackSearch = TrackSearchProvider.Create(false);
                    var createMDataTable = EventRecordConverter.ToStoredEvents(
                        ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[trackSearch.EventTypeId]), true);

                    if (EnsureTablePrepared(cmd, srcId, createMDataTable) == false)
                    {
                        return 0;
                    }
                    if (m_platesSchemaUpdater.EnsurePlatesSchema(createMDataTable, conn, srcId) == false)
                    {
                        return 0;
                    }

                    // The procedure is installed through the same command; its name is cached only
                    // when a later EnsureIndexCreated call finds it in the database.
                    if (EnsureIndexCreated(cmd, srcId, createMDataTable, trackSearch.ProcedureName) == false)
                    {
                        trackSearch.InstallProcedure(cmd, srcId, createMDataTable);
                    }

                    var chl1 = new List<Guid> {selParams.Channel};
                    // The archive start time is only a gate here: with none for the channel the
                    // search returns 0, but the value is not added to the query.
                    DateTime? minMaxTimeInDb = GetArchiveStartTime(srcId, logicDriveService, chl1);
                    if (minMaxTimeInDb == null)
                    {
                        return 0;
                    }

                    // The SQL text comes from the track search provider for these parameters and
                    // start time, and the channel is bound as @srcid.
                    cmd.CommandText = trackSearch.GetSqlCmdSelectGroup(searchParams, selParams.FromTime);
                    cmd.Parameters.AddWithValue("@srcid", selParams.Channel);
                    using (FbDataReader dr = cmd.ExecuteReader())
                    {
                        while (createMDataTable.ReadNextRow(dr))
                        {
                            var rec = EventRecordConverter.ToRecordSet(createMDataTable);
                            CoreEvent aFrame = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[trackSearch.EventTypeId],
                                                                                                   rec, true);
                            var mObj = (TrackElementEvent) aFrame.RawEvent;
                            // The tracker gives a centre point and size, so the top-left corner is
                            // the centre minus half the size: XIface 100, YIface 60, WIface 40,
                            // HIface 20 give a 40 by 20 rectangle starting at (80, 50). The
                            // archive position is built from an empty Guid and -1 rather than from
                            // the row.
                            var mObjRect = new Rect(mObj.XIface - (mObj.WIface / 2), mObj.YIface - (mObj.HIface / 2), mObj.WIface, mObj.HIface);

                            li.Add(new FramePartLink(mObj.ID, aFrame.ChannelId, mObj.EventTime,
                                                     ArchivePos.GetBytesFromPos(Guid.Empty, -1),
                                                     mObjRect, trackSearch.GetIndexData(mObj), FramePartLinkType.MotionObject));
                        }
                    }
                }

                return li.Count;
            }
            catch (Exception exc)
            {
                CheckUnrecoverableDatabaseError(exc);
                ArchiveCommon.LogManager.TryToLog(exc, "Error searching for moving objects by trajectories.");
                li = null;
                return 0;
            }
        }

        /// <summary>
        /// Returns the database path for a drive, or null when the drive has no config or, for
        /// embedded or local storage, when IsDbExists finds no database; reads use the null to
        /// return empty without opening anything. Remote setups get the path without an existence
        /// check.
        /// </summary>
        private string GetFullFilePath(Guid srcId)
        {
            var driveConfig = logicDriveService.GetDriveConfig(srcId);
            if (driveConfig == null)
            {
                return null;
            }

            string filePath = ArchiveTable.GetFullFilePath(driveConfig.ArchiveBaseDirectory, srcId, InstanceName);
            if ((m_archiveConfig.FirebirdConfig.IsEmbedded || m_archiveConfig.FirebirdConfig.IsLocalDatabaseStorage) && !IsDbExists(filePath))
            {
                return null;
            }

            return filePath;
        }

        /// <summary>
        /// Fetches one face or motion-object record by event id and returns 1 with the link when
        /// found, otherwise 0 with aLi null; exceptions are logged and also yield 0.
        /// </summary>
        public override int FindFramePart(Guid logicalDriveId, Guid srcId, Guid evtId, DateTime dateTime,
                                          bool isBack, bool isFace, out FramePartLink aLi)
        {
            aLi = null;
            try
            {
                int flag = 0;

                var filePath = GetFullFilePath(logicalDriveId);
                if (filePath == null)
                {
                    return 0;
                }

                using (FbConnection conn = OpenConnection(filePath))
                using (var cmd = new FbCommand("", conn))
                {
                    var cbEqqUi = new RawQueryOptions();
                    ArchiveTable recOne;
                    // isBack (the caller's face flag) selects the FaceDetectedEvent table, and false
                    // selects MotionObjectEvent, the types the rows are materialized as below.
                    if (isBack)
                    {
                        recOne = EventRecordConverter.ToStoredEvents(
                            ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(FaceDetectedEvent).GUID]), true);
                        if (EnsureTablePrepared(cmd, logicalDriveId, recOne) == false)
                        {
                            return 0;
                        }
                        if (m_platesSchemaUpdater.EnsurePlatesSchema(recOne, conn, logicalDriveId) == false)
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        recOne = EventRecordConverter.ToStoredEvents(
                            ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(MotionObjectEvent).GUID]), true);
                        if (EnsureTablePrepared(cmd, logicalDriveId, recOne) == false)
                        {
                            return 0;
                        }
                        if (m_platesSchemaUpdater.EnsurePlatesSchema(recOne, conn, logicalDriveId) == false)
                        {
                            return 0;
                        }
                    }

                    // An empty srcId drops the channel filter, yet it is still the only channel
                    // passed to GetArchiveStartTime.
                    if (srcId != Guid.Empty)
                    {
                        cbEqqUi.AddComparison(1, ArchiveDbDataComparisonTypes.Equal, srcId);
                    }
                    var chl1 = new List<Guid> {srcId};

                    // Without an archive start time the lookup returns 0 rather than searching
                    // without a lower bound.
                    DateTime? minMaxTimeInDb = GetArchiveStartTime(logicalDriveId, logicDriveService, chl1);
                    if (minMaxTimeInDb != null)
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual,
                                              minMaxTimeInDb.Value);
                    }
                    else
                    {
                        return 0;
                    }

                    // Column 4, the event's Id, takes evtId.
                    cbEqqUi.AddComparison(4, ArchiveDbDataComparisonTypes.Equal, evtId);

                    // isFace adds an Equal-to-null comparison on column 8.
                    if (isFace)
                    {
                        cbEqqUi.AddComparison(8, ArchiveDbDataComparisonTypes.Equal, null);
                    }
                    // At most one row is read and flag counts it, so the method returns 0 or 1.
                    cbEqqUi.Limit = 1;
                    using (FbDataReader dr = recOne.SelectWithOptionalFieldsAsCursor(cmd, cbEqqUi))
                    {
                        if (recOne.ReadNextRow(dr))
                        {
                            var rec = EventRecordConverter.ToRecordSet(recOne);
                            if (isBack)
                            {
                                CoreEvent aFrame = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(FaceDetectedEvent).GUID], rec, true);
                                var mObj = (FaceDetectedEvent) aFrame.RawEvent;
                                aLi = new FramePartLink(mObj.Id, aFrame.ChannelId, mObj.EventTime, null,
                                                        new Rect(new Point(mObj.L, mObj.T),
                                                                 new Point(mObj.R, mObj.B)), null,
                                                        FramePartLinkType.Face);
                            }
                            else
                            {
                                CoreEvent aFrame = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(MotionObjectEvent).GUID], rec, true);
                                var mObj = (MotionObjectEvent) aFrame.RawEvent;
                                aLi = new FramePartLink(mObj.Id, aFrame.ChannelId, mObj.EventTime, null,
                                                        new Rect(new Point(mObj.L, mObj.T),
                                                                 new Point(mObj.R, mObj.B)), mObj.Data,
                                                        FramePartLinkType.MotionObject);
                            }

                            ++flag;
                        }
                    }
                }

                if (flag == 0)
                {
                    aLi = null;
                }

                return flag;
            }
            catch (Exception exc)
            {
                CheckUnrecoverableDatabaseError(exc);
                ArchiveCommon.LogManager.TryToLog(exc, "Error searching for moving objects.");
                aLi = null;
                return 0;
            }
        }

        /// <summary>
        /// Finds the link record nearest to targetTime for one channel and frame type. Rows from
        /// the archive start time on are narrowed to those at or after targetTime going forward, or
        /// at or before it going back, ordered in that direction with a limit of one. Example: rows
        /// at 12:00:03, 12:00:07 and 12:00:09 with targetTime 12:00:05 give 12:00:07 forward and
        /// 12:00:03 backward.
        /// </summary>
        public bool FindLinkNearest(Guid dbId, Guid logicalDriveId, Guid evtId, Guid srcId, DateTime targetTime,
                                    bool isForward, FrameTypes ftype, out DbLink link)
        {
            link = null;

            try
            {
                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                      .DoSmartLog(string.Format(
                          "FindLinkNearest start: srcId={0}, dbId={1}, time={2}, forward={3}, frameType={4}"
                          , srcId, logicalDriveId
                          , targetTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , isForward, ftype
                          ));

                var filePath = GetFullFilePath(logicalDriveId);
                if (filePath == null)
                {
                    return false;
                }
                using (FbConnection conn = OpenConnection(filePath))
                using (var cmd = new FbCommand("", conn))
                {
                    var cbEqqUi = new RawQueryOptions();
                    ArchiveTable recOne = EventRecordConverter.ToStoredEvents(
                        ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(OldArchiveLinksEvent).GUID]), true);
                    if (EnsureTablePrepared(cmd, logicalDriveId, recOne) == false)
                    {
                        return false;
                    }
                    if (!m_platesSchemaUpdater.EnsurePlatesSchema(recOne, conn, logicalDriveId))
                    {
                        return false;
                    }

                    if (srcId != Guid.Empty)
                    {
                        cbEqqUi.AddComparison(1, ArchiveDbDataComparisonTypes.Equal, srcId);
                    }

                    var chls = new List<Guid> {srcId};
                    DateTime? minMaxTimeInDb = GetArchiveStartTime(logicalDriveId, logicDriveService, chls);
                    if (minMaxTimeInDb != null)
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual, minMaxTimeInDb.Value);
                    }
                    else
                    {
                        ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                              .DoSmartLog(string.Format(
                                  "FindLinkNearest minTime=null: srcId={0}, dbId={1}, time={2}, forward={3}, frameType={4}"
                                  , srcId, logicalDriveId
                                  , targetTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                                  , isForward, ftype));
                        return false;
                    }

                    cbEqqUi.AddComparison(0,
                                          isForward
                                              ? ArchiveDbDataComparisonTypes.BiggerOrEqual
                                              : ArchiveDbDataComparisonTypes.SmallerOrEqual, targetTime);
                    // The frame type is compared with column 4 as the enum's integer value.
                    cbEqqUi.AddComparison(4, ArchiveDbDataComparisonTypes.Equal,
                                          (int) ftype);

                    cbEqqUi.AddOrderBy(0, isForward);
                    cbEqqUi.Limit = 1;

                    using (FbDataReader reader = recOne.SelectWithOptionalFieldsAsCursor(cmd, cbEqqUi))
                    {
                        if (recOne.ReadNextRow(reader))
                        {
                            var rec = EventRecordConverter.ToRecordSet(recOne);
                            CoreEvent coreEvt = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(OldArchiveLinksEvent).GUID], rec, true);
                            OldArchiveLinksEvent evt = coreEvt.RawEvent as OldArchiveLinksEvent;

                            // A row that does not materialize as OldArchiveLinksEvent ends the
                            // lookup with false; with a limit of one there is no further row to
                            // try.
                            if (evt == null)
                            {
                                return false;
                            }

                            link = new DbLink(coreEvt.ChannelId, coreEvt.RawEvent.EventTime, evt.FileId, evt.FilePos);

                            ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                                  .DoSmartLog(string.Format(
                                      "FindLinkNearest found link: srcId={0}, dbId={1}, time={2}, forward={3}, frameType={4}"
                                      , srcId, logicalDriveId
                                      , targetTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                                      , isForward, ftype));
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception exc)
            {
                CheckUnrecoverableDatabaseError(exc);
                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                      .DoSmartLog(string.Format(
                          "FindLinkNearest exception: srcId={0}, dbId={1}, time={2}, forward={3}, frameType={4}"
                          , srcId, logicalDriveId
                          , targetTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , isForward, ftype));

                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").TryToLog(exc, "FindLinkNearest exception");
                ArchiveCommon.LogManager.TryToLog(exc, "");
                link = null;
                return false;
            }
        }

        /// <summary>
        /// Like FindLinkNearest but returns up to limit links in search order, with zero or less
        /// treated as one. Unlike the other link and fragment reads it skips the plates schema
        /// check. Rows that do not materialize as OldArchiveLinksEvent are skipped, and on an
        /// exception the links read so far stay in the list and their count is returned.
        /// </summary>
        public int FindLinks(
            Guid dbId,
            Guid logicalDriveId,
            Guid evtId,
            Guid srcId,
            DateTime targetTime,
            bool isForward,
            int limit,
            FrameTypes ftype,
            out List<DbLink> links)
        {
            links = new List<DbLink>();
            try
            {
                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                      .DoSmartLog(string.Format(
                          "FindLinks start: srcId={0}, dbId={1}, time={2}, forward={3}, limit={4}, frameType={5}"
                          , srcId, logicalDriveId
                          , targetTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , isForward, limit
                          , ftype));

                var filePath = GetFullFilePath(logicalDriveId);
                if (filePath == null)
                {
                    return links.Count;
                }
                using (FbConnection conn = OpenConnection(filePath))
                using (var cmd = new FbCommand("", conn))
                {
                    var cbEqqUi = new RawQueryOptions();
                    ArchiveTable rec = EventRecordConverter.ToStoredEvents(
                        ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(OldArchiveLinksEvent).GUID]), true);
                    if (EnsureTablePrepared(cmd, logicalDriveId, rec) == false)
                    {
                        return links.Count;
                    }

                    if (srcId != Guid.Empty)
                    {
                        cbEqqUi.AddComparison(1, ArchiveDbDataComparisonTypes.Equal, srcId);
                    }

                    var chls = new List<Guid> {srcId};
                    DateTime? minMaxTimeInDb = GetArchiveStartTime(logicalDriveId, logicDriveService, chls);
                    if (minMaxTimeInDb != null)
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual, minMaxTimeInDb.Value);
                    }
                    else
                    {
                        ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                              .DoSmartLog(string.Format(
                                  "FindLinks minTime=null: srcId={0}, dbId={1}, time={2}, forward={3}, frameType={4}",
                                  srcId, logicalDriveId,
                                  targetTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT), isForward,
                                  ftype.ToString()));
                        return links.Count;
                    }

                    cbEqqUi.AddComparison(0,
                                          isForward
                                              ? ArchiveDbDataComparisonTypes.BiggerOrEqual
                                              : ArchiveDbDataComparisonTypes.SmallerOrEqual, targetTime);
                    cbEqqUi.AddComparison(4, ArchiveDbDataComparisonTypes.Equal,
                                          (int) ftype);
                    cbEqqUi.AddOrderBy(0, isForward);
                    cbEqqUi.Limit = limit > 0 ? limit : 1;

                    using (FbDataReader reader = rec.SelectWithOptionalFieldsAsCursor(cmd, cbEqqUi))
                    {
                        while (rec.ReadNextRow(reader))
                        {
                            var record = EventRecordConverter.ToRecordSet(rec);
                            CoreEvent coreEvt = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(OldArchiveLinksEvent).GUID], record, true);
                            OldArchiveLinksEvent evt = coreEvt.RawEvent as OldArchiveLinksEvent;

                            if (evt != null)
                            {
                                links.Add(new DbLink(coreEvt.ChannelId, coreEvt.RawEvent.EventTime, evt.FileId,
                                                     evt.FilePos));
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                CheckUnrecoverableDatabaseError(exc);
                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                      .TryToLog(exc, string.Format(
                      "FindLinks exception start: srcId={0}, dbId={1}, time={2}, forward={3}, limit={4}, frameType={5}"
                          , srcId, logicalDriveId
                          , targetTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , isForward, limit
                          , ftype.ToString()));
            }

            return links.Count;
        }

        /// <summary>
        /// Reads video fragments for a channel within a time window, ordered by column 0 ascending.
        /// A maxObjectsNum of zero returns an empty array at once with 0, and a negative value
        /// removes the SQL limit. frags stays null on early exits, exceptions or no rows; otherwise
        /// it holds the fragments read, so a limit of 3 with two matching rows gives an array of 2
        /// and returns 2.
        /// </summary>
        public int FindFragments(Guid dbId, Guid logicalDriveId, Guid evtId, Guid srcId, DateTime fromTime, DateTime toTime,
                                 int maxObjectsNum, out VideoFragment[] frags)
        {
            frags = null;
            try
            {
                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                      .DoSmartLog(string.Format(
                          "FindFragments start: srcId={0}, dbId={1}, from={2}, to={3}, maxObjectsNum={4}"
                          , srcId, logicalDriveId
                          , fromTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , toTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , maxObjectsNum));

                int selected = 0;
                var fragList = new List<VideoFragment>(128);
                int num = maxObjectsNum - selected;
                if (num == 0)
                {
                    frags = fragList.ToArray();
                    return maxObjectsNum;
                }

                var filePath = GetFullFilePath(logicalDriveId);
                if (filePath == null)
                {
                    return 0;
                }
                using (FbConnection conn = OpenConnection(filePath))
                using (var cmd = new FbCommand("", conn))
                {
                    var cbEqqUi = new RawQueryOptions();
                    ArchiveTable rec = EventRecordConverter.ToStoredEvents(
                        ArchiveCommon.CoreEventFactory.CreateEventRecord(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(OldArchiveFragmentsEvent).GUID]), true);
                    if (EnsureTablePrepared(cmd, logicalDriveId, rec) == false)
                    {
                        return 0;
                    }
                    if (!m_platesSchemaUpdater.EnsurePlatesSchema(rec, conn, logicalDriveId))
                    {
                        return 0;
                    }

                    if (srcId != Guid.Empty)
                    {
                        cbEqqUi.AddComparison(1, ArchiveDbDataComparisonTypes.Equal, srcId);
                    }

                    var chls = new List<Guid> {srcId};
                    DateTime? minMaxTimeInDb = GetArchiveStartTime(logicalDriveId, logicDriveService, chls);
                    if (minMaxTimeInDb != null)
                    {
                        cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.BiggerOrEqual, minMaxTimeInDb.Value);
                    }
                    else
                    {
                        ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                              .DoSmartLog(string.Format(
                                  "FindFragments minTime=null: srcId={0}, dbId={1}, from={2}, to={3}, maxObjectsNum={4}"
                                  , srcId, logicalDriveId, fromTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                                  , toTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                                  , maxObjectsNum));
                        return 0;
                    }

                    // Column 5 is compared with fromTime and column 0 with toTime, so a row is
                    // kept when column 5 is not before the window start and column 0 is not after
                    // its end.
                    cbEqqUi.AddComparison(5, ArchiveDbDataComparisonTypes.BiggerOrEqual,
                                          fromTime);
                    cbEqqUi.AddComparison(0, ArchiveDbDataComparisonTypes.SmallerOrEqual,
                                          toTime);
                    cbEqqUi.AddOrderBy(0, true);

                    if (num > 0)
                    {
                        cbEqqUi.Limit = num;
                    }
                    else
                    {
                        cbEqqUi.Limit = null;
                    }

                    using (FbDataReader reader = rec.SelectWithOptionalFieldsAsCursor(cmd, cbEqqUi))
                    {
                        while (rec.ReadNextRow(reader))
                        {
                            var record = EventRecordConverter.ToRecordSet(rec);
                            CoreEvent core = ArchiveCommon.CoreEventFactory.MaterializeCoreEvent(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions[typeof(OldArchiveFragmentsEvent).GUID], record, true);
                            OldArchiveFragmentsEvent evt = core.RawEvent as OldArchiveFragmentsEvent;

                            if (evt != null)
                            {
                                // Each fragment gets a start link from the event time and file
                                // position and an end link from the end timestamp and end file
                                // position, both packed through ArchivePos.GetBytesFromPos.
                                fragList.Add(
                                    new VideoFragment(evt.Id,
                                                      new FrameLink(core.ChannelId, evt.EventTime,
                                                                    ArchivePos.GetBytesFromPos(evt.FileId, evt.FilePos)),
                                                      new FrameLink(core.ChannelId, evt.Endtimestmp,
                                                                    ArchivePos.GetBytesFromPos(evt.Endfileid, evt.Endfilepos)),
                                                      FragmentTypes.Frames));
                                ++selected;
                            }
                        }
                    }
                }

                // The first and last branches produce the same array; only zero selected rows
                // leave frags null.
                if (selected == maxObjectsNum)
                {
                    frags = fragList.ToArray();
                }
                else if (selected == 0)
                {
                    frags = null;
                }
                else
                {
                    frags = fragList.ToArray();
                }

                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                      .DoSmartLog(string.Format(
                          "FindFragments selected = {5}: srcId={0}, dbId={1}, from={2}, tp={3}, maxObjectsNum={4}"
                          , srcId, logicalDriveId
                          , fromTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , toTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , maxObjectsNum, selected));

                return selected;
            }
            catch (Exception exc)
            {
                CheckUnrecoverableDatabaseError(exc);
                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects")
                      .DoSmartLog(string.Format(
                          "FindFragments exception: srcId={0}, dbId={1}, from={2}, tp={3}, maxObjectsNum={4}"
                          , srcId, logicalDriveId
                          , fromTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , toTime.ToString(ArchiveCommon.TimeFormats.CREATE_ARCHIVE_FILE_DATETIME_INVARIANT)
                          , maxObjectsNum));

                ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").TryToLog(exc, "FindFragments exception");
                ArchiveCommon.LogManager.TryToLog(exc, "");
                frags = null;
                return 0;
            }
        }

        /// <summary>
        /// Forgets everything cached about a drive before dropping its file, so later saves and
        /// reads resolve the path and check tables again instead of trusting stale entries. The two
        /// SaveTable maps are cleared outside the lock and the shared caches inside it; the drop's
        /// result is not checked.
        /// </summary>
        protected override void DeleteTable(string aContextPath, Guid aLogicalDriveId)
        {
            if (m_mapLDriveIdToDbCeName.ContainsKey(aLogicalDriveId))
            {
                m_mapLDriveIdToDbCeName.Remove(aLogicalDriveId);
            }

            if (m_dbTableExistsKnown.ContainsKey(aLogicalDriveId))
            {
                m_dbTableExistsKnown.Remove(aLogicalDriveId);
            }

            lock (LockKnownDatabases)
            {
                if (m_knownTables.ContainsKey(aLogicalDriveId))
                {
                    m_knownTables.Remove(aLogicalDriveId);
                }

                // The cached path is rebuilt from the same context path, drive id and InstanceName
                // that the drop uses below, so the entry removed matches the file dropped.
                if (m_initializedDatabaseFilePathList.Contains(ArchiveTable.GetFullFilePath(aContextPath, aLogicalDriveId, InstanceName)))
                {
                    m_initializedDatabaseFilePathList.Remove(
                        ArchiveTable.GetFullFilePath(aContextPath, aLogicalDriveId, InstanceName));
                }
            }

            DropDatabaseFile(ArchiveTable.GetFullFilePath(aContextPath, aLogicalDriveId, InstanceName));
        }

        /// <summary>
        /// Returns the earliest time worth searching for a drive and its channels: per channel the
        /// earlier of the video and voice minima, then the earliest across channels, falling back
        /// to the archive-wide minimum, and finally the earlier of that and the drive's last sync
        /// time. Example: channel A with video 10:00 and voice 09:50 gives 09:50, channel B with
        /// 09:40 and 09:45 gives 09:40, and a last sync of 09:30 makes the result 09:30.
        /// </summary>
        internal static DateTime? GetArchiveStartTime(Guid dbId, ILogicDriveService logicDriveService, IEnumerable<Guid> channelsIds)
        {
            var minDateTime = logicDriveService.GetLastSyncTime(dbId);
            ArchiveCommon.ArchiveInfo2 helper = ArchiveCommon.ArchiveTimeSourceProvider.GetInstance().GetArchiveInfo();
            DateTime? minMaxVideoTimeInDb = null;

            foreach (Guid itemId in channelsIds)
            {
                var minVideoTime = ArchiveCommon.TimeHelper.MinTime(helper.GetMinTime(itemId, ArchiveTypes.AChannel, MediaTypes.Video),
                                                                    helper.GetMinTime(itemId, ArchiveTypes.AChannel, MediaTypes.Voice));
                minMaxVideoTimeInDb = ArchiveCommon.TimeHelper.MinTime(minMaxVideoTimeInDb, minVideoTime);
            }

            // When no channel yields a time, including an empty channel list, the archive-wide
            // minimum is used instead.
            if (minMaxVideoTimeInDb == null)
            {
                minMaxVideoTimeInDb = helper.GetMinTimeArchive();
            }

            return ArchiveCommon.TimeHelper.MinTime(minDateTime, minMaxVideoTimeInDb);
        }

        /// <summary>
        /// Marks the manager as failed by setting IdleTimeout to the current TickCount when a
        /// Firebird exception's full text, stack trace and inner exceptions included, holds either
        /// marker; other exception types are ignored, and ClearFailureState resets the marker.
        /// </summary>
        private void CheckUnrecoverableDatabaseError(Exception aExc)
        {
            if (!(aExc is FbException))
            {
                return;
            }

            string text = aExc.ToString();
            if (text.Contains("0x80004005") || text.Contains("corrupt"))
            {
                IdleTimeout = Environment.TickCount;
            }
        }

        /// <summary>
        /// Stricter than CheckUnrecoverableDatabaseError: only the Message is searched and all
        /// three phrases must be present, so a corruption message without the checksum details does
        /// not count.
        /// </summary>
        private bool DbCheckBroken(Exception aExc)
        {
            return aExc is FbException && aExc.Message.Contains("database file appears corrupt ()")
                   && aExc.Message.Contains("bad checksum") && aExc.Message.Contains("checksum error on database page");
        }
    }
}
