/*
 * Wraps Npgsql access to the partitioned motionobjects and moembeddings tables. Each public method
 * opens its own connection from the factory, runs one private helper on a fresh command, and
 * disposes both. Errors are logged and swallowed, and a fallback is returned (false, an empty
 * list, or nothing). An insert reports a check violation through partitionMissing, so the caller
 * can create partitions and retry. CreatePartitions names new tables by a time 24 hours ahead, and
 * GetTableNames and DropTables supply the steps for removing old ones.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using System.Data;
using Npgsql;
using Gardalor.RealTimeFrameProviding;

namespace CrossCameraGrouping
{
    /// <summary>
    /// Class for working with a database of moving objects
    /// </summary>
    class MotionObjectRepository
    {
        /// <summary>
        /// Database access values
        /// </summary>
        private readonly ConnectionFactory connectionFactory;

        /// <summary>
        /// Constructor
        /// </summary>
        public MotionObjectRepository(ConnectionFactory factory)
        {
            connectionFactory = factory;
        }

        /// <summary>
        /// Get frame parts from the database
        /// </summary>
        public List<FramePartLink> SearchFrames(List<Guid> sourceIds, InteractiveSearchParams searchParams, DateTime archivedTime)
        {
            // Starts as an empty list, so a search that throws before assigning the out value
            // still leaves a non-null list for the trimming below and for the caller.
            List<FramePartLink> frameParts = new List<FramePartLink>();

            try
            {
                SearchQueryBuilder.SearchFramePartLinks(connectionFactory, sourceIds, searchParams, archivedTime, out frameParts);
            }
            catch (Exception exception)
            {
                // The error is logged and not rethrown, so the caller receives whatever frameParts
                // holds, often the empty list.
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(exception, "");
            }

            // There are more moving objects than requested
            if (frameParts.Count > searchParams.objectsNum)
            {
                // It is MI search, don't remove found moving objects
                var isInterCameraSearch = searchParams.IndexatorParams != null && searchParams.IndexatorParams.IsInterCameraSearch;

                if (!isInterCameraSearch)
                {
                    // Keeps objectsNum entries. For example, with objectsNum 10 and 15 found, a
                    // forward search removes indexes 10 to 14 and keeps the first 10, while a
                    // backward search removes indexes 0 to 4 and keeps the last 10. Inter-camera
                    // searches keep everything.
                    frameParts.RemoveRange(searchParams.forward ? searchParams.objectsNum : 0, frameParts.Count - searchParams.objectsNum);
                }
            }

            return frameParts;
        }

        /// <summary>
        /// Insert a moving object
        /// </summary>
        /// <param name="sourceId">Video source identifier</param>
        /// <param name="motionEvent">Moving object</param>
        /// <param name="partitionMissing">The insert violated a check constraint, the partition table is missing</param>
        public Boolean TryInsertMotionObject(Guid sourceId, MotionObjectEvent motionEvent, out Boolean partitionMissing)
        {
            // Set before the try so that every return path reports false, except the
            // check-violation case below.
            partitionMissing = false;

            try
            {
                // Each insert uses a new connection; the using blocks dispose the command first,
                // then the connection.
                using (NpgsqlConnection connection = connectionFactory.OpenConnection())
                using (NpgsqlCommand command = new NpgsqlCommand(String.Empty, connection))
                {
                    InsertMotionObject(sourceId, motionEvent, command);
                }

                return true;
            }
            catch (PostgresException postgresException)
            {
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(postgresException, "");

                // Only SQL state 23514 (check_violation) sets partitionMissing. Any other Postgres
                // error, or a non-Postgres exception, just returns false, so the caller does not
                // create partitions and retry.
                if (postgresException.SqlState == "23514") // check_violation
                {
                    partitionMissing = true;
                }

                return false;
            }
            catch (Exception exception)
            {
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(exception, "");
                return false;
            }
        }

        /// <summary>
        /// Creating a table with MoDb partitions
        /// </summary>
        public void CreatePartitions(DateTime eventTime)
        {
            // Both creations share this try, so if the motionobjects partition fails (for instance
            // because it already exists), the moembeddings partition is not attempted; the error
            // is only logged.
            try
            {
                using (NpgsqlConnection connection = connectionFactory.OpenConnection())
                using (NpgsqlCommand command = new NpgsqlCommand(String.Empty, connection))
                {
                    CreatePartitionTables(command, eventTime);
                }
            }
            catch (Exception e)
            {
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(e, "");
            }
        }

        /// <summary>
        /// Getting a list of all tables in the database
        /// </summary>
        public List<String> GetTableNames()
        {
            try
            {
                using (NpgsqlConnection connection = connectionFactory.OpenConnection())
                using (NpgsqlCommand command = new NpgsqlCommand(String.Empty, connection))
                {
                    return ReadTableNames(command);
                }
            }
            catch (Exception e)
            {
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(e, "");
                // An empty list on failure means the caller's cleanup finds nothing to drop.
                return new List<string>();
            }
        }

        /// <summary>
        /// Deleting unnecessary database tables
        /// </summary>
        public void DropTables(List<String> tableNames)
        {
            // Drops run one statement at a time with no enclosing transaction, so the first
            // failure ends the loop and tables already dropped stay dropped.
            try
            {
                using (NpgsqlConnection connection = connectionFactory.OpenConnection())
                using (NpgsqlCommand command = new NpgsqlCommand(String.Empty, connection))
                {
                    DropTableList(command, tableNames);
                }
            }
            catch (Exception exception)
            {
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(exception, "");
            }
        }

        /// <summary>
        /// Adding a moving object to the base
        /// </summary>
        private void InsertMotionObject(
            Guid sourceId,
            MotionObjectEvent motionEvent,
            NpgsqlCommand command)
        {
            // The timestamp is stored as DateTime.ToBinary, which encodes the Kind along with the
            // ticks. The partition bounds in CreatePartitionTables use the same encoding, so a row
            // lands in the partition whose Int64 range contains this value.
            NpgsqlParameter parameter = new NpgsqlParameter("@Ts", DbType.Int64)
            {
                Value = motionEvent.EventTime.ToBinary()
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@Id", DbType.Guid)
            {
                Value = motionEvent.Id
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@SrcId", DbType.Guid)
            {
                Value = sourceId
            };
            command.Parameters.Add(parameter);

            // Alarm is always written as 0.
            parameter = new NpgsqlParameter("@Alarm", DbType.Int32)
            {
                Value = 0
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@L", DbType.Double)
            {
                Value = motionEvent.L
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@T", DbType.Double)
            {
                Value = motionEvent.T
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@R", DbType.Double)
            {
                Value = motionEvent.R
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@B", DbType.Double)
            {
                Value = motionEvent.B
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@Data", DbType.Binary)
            {
                Value = motionEvent.Data
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@Objtype", DbType.Int32)
            {
                Value = motionEvent.ObjType
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@Objsubtype", DbType.Int32)
            {
                Value = motionEvent.ObjSubType
            };
            command.Parameters.Add(parameter);

            parameter = new NpgsqlParameter("@TrackId", DbType.Guid)
            {
                Value = motionEvent.Trackid
            };
            command.Parameters.Add(parameter);

            // Npgsql binds the @-named placeholders to the parameters added above, by name.
            command.CommandText = "insert into motionobjects (timestmp, alarm, id, srcid, l, t, r, b, data, objtype, objsubtype, trackid) values (@Ts, @Alarm, @Id, @SrcId, @L, @T, @R, @B, @Data, @Objtype, @Objsubtype, @TrackId);";
            command.ExecuteNonQuery();
            // The command is reused for the embeddings insert, which defines @Ts and @Id again, so
            // the earlier parameters must be removed first.
            command.Parameters.Clear();

            // The two inserts are separate statements, so a failure here leaves the motionobjects
            // row in place while the method as a whole reports false. With an empty or null
            // embedding, only the motionobjects row is written.
            if ((motionEvent.Embedding != null) && (motionEvent.Embedding.Length > 0))
            {
                // Splits the embedding into two equal halves. For example, length 6 gives
                // halfLength 3, with feat1 taking elements 0 to 2 and feat2 taking 3 to 5. With
                // length 7, halfLength is also 3 and element 6 goes into neither half; with length
                // 1, both arrays are empty.
                int halfLength = motionEvent.Embedding.Length / 2;
                float[] firstFeatures = new float[halfLength];
                for (int index = 0; index < firstFeatures.Length; ++index)
                {
                    firstFeatures[index] = motionEvent.Embedding[index];
                }
                float[] secondFeatures = new float[halfLength];
                for (int index = 0; index < secondFeatures.Length; ++index)
                {
                    secondFeatures[index] = motionEvent.Embedding[index + halfLength];
                }

                parameter = new NpgsqlParameter("@Ts", DbType.Int64)
                {
                    Value = motionEvent.EventTime.ToBinary()
                };
                command.Parameters.Add(parameter);

                // AddWithValue lets Npgsql infer the column type from float[], which it sends as a
                // real array.
                command.Parameters.AddWithValue("@Feat1", firstFeatures);
                command.Parameters.AddWithValue("@Feat2", secondFeatures);

                parameter = new NpgsqlParameter("@Id", DbType.Guid)
                {
                    Value = motionEvent.Id
                };
                command.Parameters.Add(parameter);

                command.CommandText = "insert into moembeddings (timestmp, moid, feat1, feat2) values (@Ts, @Id, @Feat1, @Feat2);";
                command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Creating a table with MoDb partitions
        /// </summary>
        private void CreatePartitionTables(
            NpgsqlCommand command,
            DateTime eventTime)
        {
            //assume MotionObjects and MoEmbeddings have same partition ranges!

            //From is closed and to is open so it should be for the partition for which we do not know yet because it will be created in 24 hours

            long from = eventTime.ToBinary();
            // The same time both names the partition and serves as its exclusive upper bound; the
            // lower bound is the event's own encoded time. For example, an event at 10:00:00 UTC
            // handled at 10:00:05 UTC yields a table named after the next day at 10_00_05,
            // covering that event up to that moment.
            DateTime partitionTime = DateTime.UtcNow + TimeSpan.FromHours(24);
            long to = partitionTime.ToBinary();
            // The yyyy_MM_dd__HH_mm_ss name splits on '_' into eight parts, with an empty part
            // between dd and HH. The storage's table-age check reads parts 1, 2, 3, 5, 6 and 7 as
            // year, month, day, hour, minute and second.
            command.CommandText = String.Format("create table motionobjects_{0:yyyy_MM_dd__HH_mm_ss} partition of motionobjects for values from ({1}) to ({2});", partitionTime, from, to);
            command.ExecuteNonQuery();
            command.CommandText = String.Format("create table moembeddings_{0:yyyy_MM_dd__HH_mm_ss} partition of moembeddings for values from ({1}) to ({2});", partitionTime, from, to);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// We received a list of tables in the database
        /// </summary>
        private List<String> ReadTableNames(NpgsqlCommand command)
        {
            // Lists every table outside the system schemas, parent tables included. The parent
            // names motionobjects and moembeddings split into fewer than eight parts, so the age
            // check skips them.
            command.CommandText = "SELECT table_name FROM information_schema.tables WHERE table_schema NOT IN ('information_schema','pg_catalog');";
            List<String> tableNames = new List<string>();

            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    String tableName = reader.GetString(0);
                    tableNames.Add(tableName);
                }
            }

            return tableNames;
        }

        /// <summary>
        /// We delete the table
        /// </summary>
        private void DropTableList(NpgsqlCommand command, List<String> tableNames)
        {
            foreach (String tableName in tableNames)
            {
                // Wraps the name in double quotes and doubles any embedded quote, so the stored
                // name is used verbatim as a single identifier, case included.
                command.CommandText = "drop table \"" + tableName.Replace("\"", "\"\"") + "\";";
                command.ExecuteNonQuery();
            }
        }
    }
}
