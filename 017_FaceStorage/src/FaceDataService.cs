/*
 * Wraps three repositories behind one facade that reads and writes face records, groups and
 * pattern data over a shared connection factory. Write methods catch any exception, log it and
 * turn it into a false result, while most readers let exceptions propagate. BuildSnapshot is the
 * main read path: it loads groups, then all record ids, then the records changed since a time,
 * then binary data and the last modification time, and packs them into a CacheSnapshot. It also
 * stores the id count in totalRecords, which MatchPercent divides by, so progress figures only
 * mean something after a snapshot has been built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FaceRecognition.Common;

namespace FaceStorage {

internal class FaceDataService

        {

        /// <summary>
        /// Share of MatchPercent given to the record repository's offset. The pattern repository's
        /// skip count gets the remaining 1 - recordWeight.
        /// </summary>
        private readonly double recordWeight;

        private readonly FaceRecordRepository recordRepository;

        private readonly FaceGroupRepository groupRepository;

        private readonly FacePatternRepository patternRepository;

        /// <summary>
        /// Held as a double so the division in MatchPercent is floating point. It stays 0 until
        /// BuildSnapshot sets it.
        /// </summary>
        private double totalRecords;

        public FaceDataService(FirebirdConnectionFactory connectionFactory)

                {

                totalRecords = 0;
                recordRepository = new FaceRecordRepository(connectionFactory,64);
                groupRepository = new FaceGroupRepository(connectionFactory,64);
                patternRepository = new FacePatternRepository(connectionFactory);
                // The reduced-weight setting picks 0.1 and otherwise 0.25, so the pattern side
                // weighs 0.9 or 0.75.
                recordWeight = connectionFactory.GetSettings().UseReducedRecordWeight ? 0.1 : 0.25;

                }

    /// <summary>
    /// Weighted blend of the two repositories' counters relative to totalRecords, expressed as a
    /// percentage. Example with weight 0.25, offset 40, skip count 20 and 100 records: 0.25*40/100
    /// + 0.75*20/100 = 0.1 + 0.15 = 0.25, returned as 25. While totalRecords is still 0, double
    /// division yields NaN or infinity instead of throwing.
    /// </summary>
    public double MatchPercent()
                {
                return (recordWeight * recordRepository.GetOffset() / totalRecords + (1 - recordWeight) * patternRepository.GetSkipCount() / totalRecords) * 100;
                }

    public bool AddRecord(FaceRecognition.Common.FaceRecord record,FaceRecognition.Common.FacePatterns patterns)
        {

        // Any failure inside the repository is logged with an empty context and reported only as
        // false. The exception is not rethrown.
        try
            {

            recordRepository.InsertRecord(record,patterns);

            }
        catch (Exception ex)
            {

            Diagnostics2.ErrorLogger.LogError(ex, string.Empty);

            return false;

            }

        return true;

        }

    public bool UpdateRecord(FaceRecognition.Common.FaceRecord record,FaceRecognition.Common.FacePatterns patterns)
                {

                try
                        {

                        recordRepository.UpdateRecord(record, patterns);

                        }
                catch (Exception ex)
                        {

                        Diagnostics2.ErrorLogger.LogError(ex, string.Empty);

                        return false;

                        }

                return true;
                }

    public bool DeleteRecord(FaceRecognition.Common.FaceRecord record)
                {

                try
                        {

                        // A single record is removed through UpdateRecordInfo rather than a row
                        // deletion. Both a false result from it and a thrown exception yield
                        // false.
                        if (!recordRepository.UpdateRecordInfo(record))
                            return false;

                        }
                catch (Exception ex)
                        {

                        Diagnostics2.ErrorLogger.LogError(ex, string.Empty);

                        return false;

                        }

                return true;
                }

    public bool DeleteRecords(List<Guid> recordIds)
                {

                try
                        {

                        // A false result from the repository is returned as false, and any
                        // exception becomes false after logging.
                        if (!recordRepository.DeleteRecords(recordIds))
                            return false;

                        }
                catch (Exception ex)
                        {

                        Diagnostics2.ErrorLogger.LogError(ex, string.Empty);

                        return false;

                        }

                return true;
                }

    public List<FaceRecognition.Common.FaceRecord> GetRecords(List<FaceRecognition.Common.FaceGroup> groups,DateTime timeFromUtc)
                {

                // Neither this call nor the other readers used by BuildSnapshot has a try block,
                // so a database error propagates to the caller. Only the group filter and the time
                // cut-off are passed to the repository.
                List<FaceRecognition.Common.FaceRecord> records = recordRepository.GetRecordsChangedSince(groups,timeFromUtc);

                Diagnostics2.ErrorLogger.LogInfo($"{records.Count} records from PERSONS table have been read");

                return records;

                }

    public List<Guid> GetRecordIds()
                {

                // Unlike GetRecords, this call has no time filter. BuildSnapshot counts the ids it
                // returns as the record total.
                List<Guid> ids = recordRepository.GetAllRecordIds();

                Diagnostics2.ErrorLogger.LogInfo($"{ids.Count} actual ids from {DbTableNames.GetPersonsTableName()} table have been read");

                return ids;

                }

    public bool AddGroups(List<FaceRecognition.Common.FaceGroup> groups)
        {

        try
            {

            groupRepository.AddGroups(groups);

            }
        catch (Exception ex)
            {

            Diagnostics2.ErrorLogger.LogError(ex, string.Empty);

            return false;

            }

        return true;

        }

    public bool RemoveGroups(List<Guid> groups)
                {

                try
                        {

                        groupRepository.RemoveGroups(groups);

                        }
                catch (Exception ex)
                        {

                        Diagnostics2.ErrorLogger.LogError(ex, string.Empty);

                        return false;

                        }

                return true;

                }

    public List<FaceRecognition.Common.FaceGroup> GetGroups()
        {

        List<FaceRecognition.Common.FaceGroup> groups = groupRepository.GetGroups();

        Diagnostics2.ErrorLogger.LogInfo($"{groups.Count} records from {DbTableNames.GetGroupsTableName()} table have been read");

        return groups;

        }

    public bool UpdateGroups(List<FaceRecognition.Common.FaceGroup> groups)
        {

        try
            {

            groupRepository.UpdateGroups(groups);

            }
        catch (Exception ex)
            {

            Diagnostics2.ErrorLogger.LogError(ex, string.Empty);

            return false;

            }

        return true;

        }

    public CacheSnapshot BuildSnapshot(DateTime timeFromUtc)
                {

                List<FaceRecognition.Common.FaceGroup> groups = GetGroups();

                List<Guid> ids = GetRecordIds();

                // This must run before MatchPercent is used. It counts all ids, not only the
                // records changed since timeFromUtc.
                totalRecords = ids.Count;

                List<FaceRecognition.Common.FaceRecord> records = GetRecords(groups,timeFromUtc);

                // GetBinaryData returns null when the repository throws, so the snapshot can hold
                // a null binary map while groups and records are present.
                Dictionary<Guid,List<FaceRecognition.Common.FaceRecordBinaryData>> binaryData = GetBinaryData(timeFromUtc);

                DateTime lastModified = recordRepository.GetLastModifiedTime();

                return new CacheSnapshot(groups,records,ids,binaryData,lastModified);

                }

    public FacePatterns GetFacePatterns(Guid recordId)
                {

                try
                        {

                        // A repository error is logged and reported as null rather than thrown.
                        return patternRepository.GetFacePatterns(recordId);

                        }
                catch (Exception ex)
                        {

                        Diagnostics2.ErrorLogger.LogError(ex,"GetFacePatterns");

                        return null;

                        }

                }

    public int CountRecords()
        {

        try
            {

            // On error the count falls back to 0, which a caller cannot tell apart from an empty
            // table.
            return recordRepository.GetRecordCount();

            }
        catch (Exception ex)
            {

            Diagnostics2.ErrorLogger.LogError(ex,"GetFacePatterns");

            return 0;

            }

        }

    private Dictionary<Guid,List<FaceRecognition.Common.FaceRecordBinaryData>> GetBinaryData(DateTime timeFromUtc)
                {

                try
                        {

                        Dictionary<Guid,List<FaceRecognition.Common.FaceRecordBinaryData>> binaryData = patternRepository.GetBinaryData(timeFromUtc);

                        Diagnostics2.ErrorLogger.LogInfo($"{binaryData.Count} binary data from {DbTableNames.GetPersonsTableName()} table have been read");

                        return binaryData;

                        }
                catch (Exception ex)
                        {

                        Diagnostics2.ErrorLogger.LogError(ex,"GetBinaryData");

                        return null;

                        }

                }

        }

}
