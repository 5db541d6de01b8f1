/*
 * Makes sure the PostgreSQL database for motion objects exists and holds its tables. Initialize
 * first tries a connection through the shared ConnectionFactory. If that fails, it creates the
 * modb database over a second connection built from the same host, port and credentials.
 * CreateTables then enables the cube extension and creates the motionobjects and moembeddings
 * tables, with their indexes, when IsTableExist does not find them. Each step reports failure as
 * false instead of throwing, so Initialize returns one success flag.
 */
using System;
using System.Net.Sockets;
using Gardalor.Archiving;
using Gardalor.Analysis;
using Gardalor.Search;
using InteractiveSearch.Common.Indexes;
using InteractiveSearch.Common;
using Npgsql;
using Gardalor.Archiving.InteractiveSearch;

namespace CrossCameraGrouping
{
    class DatabaseInitializer
    {
        private const string MoTableName = "motionobjects";
        private const string MoEmbeddingsTableName = "moembeddings";

        /// <summary>
        /// This factory points at the target database. CreateMODB reads its Settings to build a
        /// second factory.
        /// </summary>
        private readonly ConnectionFactory dbConnectionString;

        public DatabaseInitializer(ConnectionFactory connectionString)
        {
            dbConnectionString = connectionString;
        }

        /// <summary>
        /// Any connection failure leads to a create-database attempt, not only a missing database.
        /// If that attempt fails, Initialize returns false without trying the tables. On a database
        /// that is already set up, a repeat call only reruns the existence checks.
        /// </summary>
        public bool Initialize()
        {
            bool ret = CanConnect();

            if (!ret)
            {
                if (!CreateMODB())
                {
                    InteractiveSearchLogging.GetLogger()?.Error("PostgreSQL: Failed to create a MODB database");
                    return false;
                }
            }

            if (!CreateTables())
            {
                InteractiveSearchLogging.GetLogger()?.Error("PostgreSQL: Failed to create tables in the MODB database");
                return false;
            }

            return true;
        }

        public bool CanConnect()
        {
            try
            {
                // The connection is only a probe and is disposed at once. OpenConnection has
                // already logged the cause before its rethrow reaches this catch.
                using (dbConnectionString.OpenConnection())
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(e, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Returns false on any error, including when modb already exists. Nothing is logged here
        /// beyond what OpenConnection logs for connection failures.
        /// </summary>
        private bool CreateMODB()
        {
            // Подключиться к postgres БД
            ConnectionFactory cs = new ConnectionFactory(DatabaseConnection.CreatePostgresConnection(dbConnectionString.Settings.Host, dbConnectionString.Settings.Port,
                dbConnectionString.Settings.UserName, dbConnectionString.Settings.Password));
            try
            {
                using (NpgsqlConnection connection = cs.OpenConnection())
                {
                    using (var cmd = new NpgsqlCommand("create database modb;", connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private bool CreateTables()
        {
            try
            {
                using (NpgsqlConnection connection = dbConnectionString.OpenConnection())
                {
                    using (var cmd = new NpgsqlCommand(string.Empty, connection))
                    {
                        // cube must be enabled because SearchQueryBuilder compares embeddings with
                        // cube(...) <-> cube(...). IF NOT EXISTS lets this run on every call
                        // without failing.
                        cmd.CommandText = "CREATE EXTENSION IF NOT EXISTS cube;";
                        cmd.ExecuteNonQuery();

                        // Indexes are made only together with a new table, so an existing table
                        // that lacks them is left as it is. Both tables are partitioned parents
                        // keyed by timestmp, and no partitions are created here.
                        if (!IsTableExist(MoTableName, connection))
                        {
                            // SearchQueryBuilder reads this table's rows by column position
                            // through select *, so this column order must stay as it is.
                            cmd.CommandText =
                                "create table motionobjects (timestmp bigint, srcid varchar(40), comment text, alarm int, id varchar(40), trackid varchar(40)," +
                                " l double precision, t double precision, r double precision, b double precision, data bytea, objtype int, objsubtype int)" +
                                " partition by range (timestmp);";
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "create index mo_i1 on motionobjects(timestmp);";
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "create index mo_i2 on motionobjects(srcid);";
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "create index mo_i3 on motionobjects(id);";
                            cmd.ExecuteNonQuery();
                        }

                        if (!IsTableExist(MoEmbeddingsTableName, connection))
                        {
                            // feat1 and feat2 hold the two halves of an embedding. Rows join to
                            // motionobjects through moid = id.
                            cmd.CommandText = "create table moembeddings (timestmp bigint, moid varchar(40), feat1 real array, feat2 real array) partition by range (timestmp);";
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "create index me_i1 on moembeddings(moid);";
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = "create index me_i2 on moembeddings(timestmp);";
                            cmd.ExecuteNonQuery();
                        }
                    }
                }

                return true;
            }
            catch (PostgresException pe)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(pe, "Create PostgreSQL DB tables");
                // 58P01 is PostgreSQL's undefined_file state, which CREATE EXTENSION raises when
                // the extension's files are not on the server.
                if (pe.SqlState == "58P01")
                    InteractiveSearchLogging.GetLogger()?.Error(
                        "Unable to create CUBE EXTENSION. Check if the 'postgresql-contrib' package is installed");

                return false;
            }
            catch (Exception pe)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(pe, "");
                return false;
            }
        }

        /// <summary>
        /// Upper-cases both names, so the match ignores case, and skips the two system schemas; a
        /// matching row in any other schema counts. Errors are logged and read as "not found",
        /// which makes CreateTables try the CREATE TABLE.
        /// </summary>
        private bool IsTableExist(string tableName, NpgsqlConnection connection)
        {
            try
            {
                using (var cmd = new NpgsqlCommand(string.Empty, connection))
                {
                    cmd.CommandText = "SELECT table_name FROM information_schema.tables WHERE table_schema NOT IN ('information_schema','pg_catalog') AND upper(table_name)=@tableName;";
                    cmd.Parameters.AddWithValue("@tableName", tableName.ToUpper());
                    using (var reader = cmd.ExecuteReader())
                    {
                        return reader.Read();
                    }
                }
            }
            catch (Exception e)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(e, "Face PostgreDB: failed to check the existence of the table " + tableName);
                return false;
            }
        }
    }
}
