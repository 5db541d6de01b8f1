/*
 * Reads stored face patterns from the persons table, and pairs a subtable name with a storage
 * object whose disposal it owns. GetBinaryData reads every row whose timestamp is at or after a
 * given time. It deserializes each row's patterns blob and groups the resulting
 * FaceRecordBinaryData under the record id. When the connection fails it sleeps, reopens and
 * reissues the query with SKIP set to the rows already read. That count lives in the instance and
 * is reset at the start of each call. GetFacePatterns reads one record's blob the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FaceRecognition;
using FaceRecognition.Common;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage
{
    /// <summary>
    /// Disposing the handle disposes the IFaceStorage it holds, so whoever holds the handle
    /// controls the storage's lifetime.
    /// </summary>
    internal class DatabaseHandle : IDisposable
    {
        private readonly string _subtableName;
        private readonly IFaceStorage _appendStreamsManager;

        public DatabaseHandle(string subtableName, IFaceStorage fireBirdAppendStreamsManager)
        {
            _subtableName = subtableName;
            _appendStreamsManager = fireBirdAppendStreamsManager;
        }

        public string GetSubtableName()
        {
            return _subtableName;
        }

        public IFaceStorage GetResource()
        {
            return _appendStreamsManager;
        }

        public void Dispose()
        {
            GetResource().Dispose();
        }
    }

    class FacePatternRepository
    {
        private readonly FirebirdConnectionFactory _connection;
        /// <summary>
        /// Rows consumed by the current or last GetBinaryData call; it becomes the SKIP value when
        /// the query is reissued and stays readable through GetSkipCount afterwards.
        /// </summary>
        private int _recordsCounter;

        public FacePatternRepository(FirebirdConnectionFactory connection)
        {
            _connection = connection;
        }
        public int GetSkipCount()
        {
            return _recordsCounter;
        }
        private void SetSkipCount(int c)
        {
            _recordsCounter = c;
        }

        /// <summary>
        ///     Read records from database
        /// </summary>
        /// <param name="timeFromUtc">Filter database records by this time</param>
        /// <returns>Database records</returns>
        public Dictionary<Guid, List<FaceRecordBinaryData>> GetBinaryData(DateTime timeFromUtc)
        {
            // Reset so a new call starts from the first matching row rather than skipping what an
            // earlier call read.
            SetSkipCount(0);
            var dbStable = true;
            var errorsCount = 0;
            // Milliseconds slept before each retry; 25 FaceException failures at this rate add up
            // to 125 seconds of waiting before the method gives up.
            var reconnectTimeout = 5000;
            // ToBinary keeps the Kind in the top bits, so only values of the same Kind compare in
            // time order; timeFromUtc is expected to carry Kind Utc.
            var utcValue = timeFromUtc.ToBinary();
            var result = new Dictionary<Guid, List<FaceRecordBinaryData>>();
            // Starts closed, so the first pass of the loop opens a real connection through the
            // factory.
            var connection = new FbConnection();
            FbCommand cmd = null;
            FbDataReader data = null;
            while (dbStable)
            {
                try
                {
                    // Only a closed connection triggers the rebuild. After an FbException the
                    // catch closes it, so the next pass creates a new connection, command and
                    // reader.
                    if (!connection.State.HasFlag(System.Data.ConnectionState.Open))
                    {
                        connection.Dispose();
                        connection = _connection.OpenConnection();
                        cmd?.Dispose();
                        // SKIP takes the count read so far: after 40 rows the reissued query
                        // discards its first 40 matching rows.
                        cmd = new FbCommand(string.Empty, connection)
                        {
                            CommandText = $"SELECT SKIP {GetSkipCount()} id, patterns FROM {DbTableNames.GetPersonsTableName()} WHERE timestmp >= @TimeFrom"
                        };
                        cmd.Parameters.Add(new FbParameter("@TimeFrom", FbDbType.BigInt) { Value = utcValue });
                        data?.Dispose();
                        data = cmd.ExecuteReader();
                    }

                    while (data.Read())
                    {
                        var recordId = data.GetGuid(0);
                        using (var stream = new MemoryStream(data.GetValue(1) as byte[]))
                        {
                            var patterns = ArchiveSearch.BinarySerializer.nHAo3k2jt2j<FacePatterns>(stream);
                            var charReviewPatterns = patterns.Array.Select(item => new FaceRecordBinaryData(recordId, item.CompressedFrame, item.BinaryIndex)).ToList();
                            // Dictionary.Add throws ArgumentException on a repeated id, and
                            // neither handler below catches it.
                            result.Add(recordId, charReviewPatterns);
                        }

                        var recordsCount = GetSkipCount();
                        // Counted only after the row is stored, so a failure inside a row leaves
                        // that row to be read again.
                        SetSkipCount(recordsCount + 1);
                    }

                    dbStable = false;
                    reconnectTimeout = 5000;
                    errorsCount = 0;
                }
                catch (FbException exp)
                {
                    // FbException retries are not counted, so this path keeps retrying every five
                    // seconds for as long as the database keeps failing this way.
                    FirebirdConnectionFactory.CloseConnection(connection);
                    dbStable = true;
                    Diagnostics2.ErrorLogger.LogError(exp, "DB connection was lost during getting binnary data");
                    Thread.Sleep(reconnectTimeout);
                }
                catch (FaceException)
                {
                    // FaceException is what OpenConnection throws when it cannot open the
                    // database; the 25th such failure disposes everything and rethrows.
                    dbStable = true;
                    errorsCount++;
                    if (errorsCount > 24)
                    {
                        connection.Dispose();
                        cmd?.Dispose();
                        data?.Dispose();
                        throw;
                    }

                    Thread.Sleep(reconnectTimeout);
                }
            }

            FirebirdConnectionFactory.CloseConnection(connection);
            connection.Dispose();
            cmd?.Dispose();
            data.Dispose();

            return result;
        }

        /// <summary>
        /// Get binary data of one record
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        public FacePatterns GetFacePatterns(Guid recordId)
        {
            using (var connection = _connection.OpenConnection())
            {
                using (var cmd = new FbCommand(string.Empty, connection))
                {
                    // FIRST 1 stops after one row even if several rows share the id.
                    cmd.CommandText = "SELECT FIRST 1 id, patterns FROM " + DbTableNames.GetPersonsTableName() + " WHERE id = @Id";
                    var param = new FbParameter("@Id", FbDbType.Guid) { Value = recordId };
                    cmd.Parameters.Add(param);
                    using (var data = cmd.ExecuteReader())
                    {
                        if (!data.Read())
                        {
                            // An unknown id gives null rather than an exception.
                            return null;
                        }

                        using (var stream = new MemoryStream(data.GetValue(1) as byte[]))
                        {
                            var patterns = ArchiveSearch.BinarySerializer.nHAo3k2jt2j<FacePatterns>(stream);
                            return patterns;
                        }
                    }
                }
            }
        }
    }
}
