/*
 * Searches the motionobjects table for stored object detections and turns the rows into
 * FramePartLink results. SearchFramePartLinks opens a connection and has CreateSearchCommand fill
 * in the command text and parameters from the sources, the search parameters and an optional
 * earliest time. It then maps each row to a link with its box, data bytes and track id.
 * CreateSearchCommand builds the WHERE clause from per-source time windows, type and subtype
 * filters from ObjectTypeCondition and SubClassesCondition, an optional region-overlap test and,
 * for appearance searches, an embedding-distance test against moembeddings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Net.Sockets;
using Gardalor.Archiving;
using Gardalor.Analysis;
using Gardalor.Search;
using InteractiveSearch.Common.Indexes;
using InteractiveSearch.Common;
using Npgsql;
using System.Data;
using Gardalor.Archiving.InteractiveSearch;

using IndexatorSearchParams = Gardalor.Archiving.InteractiveSearch.InteractiveSearchIndexatorParams;
namespace CrossCameraGrouping
{
    static class SearchQueryBuilder
    {
        /// <summary>
        /// Returns the number of rows read. On any error it logs and returns 0, and objects keeps
        /// the rows added before the failure. An empty srcIds list gives an empty "()" condition,
        /// which PostgreSQL rejects, so that case also ends in 0.
        /// </summary>
        public static int SearchFramePartLinks(ConnectionFactory connectionData, List<Guid> srcIds, InteractiveSearchParams pars,
            DateTime date, out List<FramePartLink> objects)
        {
            objects = new List<FramePartLink>();
            try
            {
                using (NpgsqlConnection connection = connectionData.OpenConnection())
                {
                    using (var cmd = new NpgsqlCommand(string.Empty, connection))
                    {
                        CreateSearchCommand(cmd, srcIds, pars, date);

                        using (var npgsqlDataReader = cmd.ExecuteReader())
                        {
                            // Columns are read by position from select *. When moembeddings is
                            // joined, its columns come after those of motionobjects, so positions
                            // 0 to 10 stay the same in both forms of the query.
                            while (npgsqlDataReader.Read())
                            {
                                Guid srcId = Guid.Parse(npgsqlDataReader.GetString(4));
                                Guid objId = Guid.Parse(npgsqlDataReader.GetString(1));
                                // timestmp holds DateTime.ToBinary values, and FromBinary turns
                                // them back into the stored DateTime.
                                DateTime firstInclude = DateTime.FromBinary(npgsqlDataReader.GetInt64(0));
                                double l = npgsqlDataReader.GetDouble(6);
                                double t = npgsqlDataReader.GetDouble(7);
                                double r = npgsqlDataReader.GetDouble(8);
                                double b = npgsqlDataReader.GetDouble(9);
                                byte[] Data = (byte[])npgsqlDataReader.GetValue(10);
                                // A null trackid gives Guid.Empty as the group id.
                                Guid trackId = npgsqlDataReader.IsDBNull(5) ? Guid.Empty : Guid.Parse(npgsqlDataReader.GetString(5));

                                FramePartLink obj = new FramePartLink(srcId, objId, firstInclude, null, new Rect(new Point(l, t),
                                    new Point(r, b)), Data);
                                obj.GroupId = trackId;

                                objects.Add(obj);
                            }
                        }
                    }
                }

                return objects.Count;
            }
            catch (Exception ex)
            {
                InteractiveSearchLogging.GetLogger()?.Exception(ex, "");
                return 0;
            }
        }

        private static void CreateSearchCommand(NpgsqlCommand cmd, List<Guid> srcIds, InteractiveSearchParams pars, DateTime date)
        {
            string cameraCondition = "";
            for (int i = 0; i < srcIds.Count; i++)
            {
                string srcId = srcIds[i].ToString();
                if (i > 0) cameraCondition += " OR ";
                cameraCondition +=
                    $"(mo.srcid = @srcid{i} and mo.timestmp > @starttime{i} and mo.timestmp <= @endtime{i})";
                cmd.Parameters.Add(new NpgsqlParameter($"@srcid{i}", DbType.String)
                    { Value = srcId });
                cmd.Parameters.Add(new NpgsqlParameter($"@starttime{i}", DbType.Int64)
                    { Value = pars.ChannelParams[i].FromTime.ToBinary() });
                cmd.Parameters.Add(new NpgsqlParameter($"@endtime{i}", DbType.Int64)
                    { Value = pars.ChannelParams[i].ToTime.ToBinary() });
            }

            var classes = new List<PossibleClasses>();
            var subClasses = new List<int>();
            bool useEmbeddings = false;
            float[] pattEmb1 = null, pattEmb2 = null;
            double embThr = 0;
            List<ObjectColor> requiredColors = null;
            string subClassesCondition = "";
            // With no indexer parameters, classes and subClasses stay empty, so no type, subtype
            // or embedding filter is added.
            if (pars.IndexatorParams != null)
            {
                classes = pars.IndexatorParams.GetDesiredClasses();
                subClasses = pars.IndexatorParams.GetDesiredSubClasses();
                IndexatorSearchParams par = (IndexatorSearchParams)pars.IndexatorParams;
                // Если был запрос по внешности - задать входной эмбеддинг
                if (classes.Count == 1 && (classes[0] == PossibleClasses.Human || classes[0] == PossibleClasses.Vehicle)
                    && par.DeserializedPatternIndexes.Count > 0
                )
                {
                    // Only the first pattern index is used. Embedding matching is considered only
                    // when exactly one class is searched and that class is Human or Vehicle.
                    var pattIndex = ((McIndex)par.DeserializedPatternIndexes[0]).ObjectIndex;
                    float[] p = null;
                    if (pattIndex is PersonIndex)
                    {
                        p = ((PersonIndex)pattIndex).Embedding;
                        // Example: a SimilarThreshold of 0.5 gives a distance limit of 0.385.
                        embThr = pattIndex.SimilarThreshold * 0.77; // У MO нет сравнения одного лица с несколькими, все лица считаем одинаковыми
                        if (((PersonIndex)pattIndex).IsDrawn)
                            requiredColors = ((PersonIndex)pattIndex).Colors;
                    }

                    if (pattIndex is VehicleIndex)
                    {
                        p = ((VehicleIndex)pattIndex).Embedding;
                        embThr = pattIndex.SimilarThreshold * 0.77;
                        if (((VehicleIndex)pattIndex).IsDrawn)
                            requiredColors = new List<ObjectColor> {((VehicleIndex)pattIndex).Color, ((VehicleIndex)pattIndex).Color};
                    }

                    // A drawn pattern supplies colors instead, and then no embedding filter is
                    // built.
                    if (requiredColors == null)
                    {
                        if (p != null && p.Length > 0)
                        {
                            // The vector is split into two halves, matched against feat1 and
                            // feat2. A length of 512 gives indices 0–255 and 256–511. With an odd
                            // length such as 5, each half gets 2 values and the last value is left
                            // out.
                            pattEmb1 = new float[p.Length / 2];
                            for (int i = 0; i < pattEmb1.Length; i++)
                                pattEmb1[i] = p[i];
                            pattEmb2 = new float[p.Length / 2];
                            for (int i = 0; i < pattEmb2.Length; i++)
                                pattEmb2[i] = p[i + p.Length / 2];
                            useEmbeddings = true;
                        }
                    }
                }
            }

            string arcMinTimeCond = "";
            // DateTime.MinValue means no lower bound on the archive time.
            if (date != DateTime.MinValue)
            {
                arcMinTimeCond = "AND mo.timestmp >= @minArcTime";
                cmd.Parameters.Add(new NpgsqlParameter("@minArcTime", DbType.Int64) { Value = date.ToBinary() });
            }
            
            string objTypeCond = ObjectTypeCondition(classes);
            subClassesCondition = SubClassesCondition(subClasses);
            string objTypeCond2 = objTypeCond != "" ? "AND " + objTypeCond : "";
            string subClassesCond2 = subClassesCondition != "" ? "AND " + subClassesCondition : "";
            string moEmbJoin = useEmbeddings ? ", moembeddings me" : "";
            string moEmbOn = useEmbeddings ? "AND mo.id = me.moid" : "";
            string arcMinTimeCond2 = "";
            // <-> is the cube extension's Euclidean distance. A row passes only when both halves
            // are closer than embThr to the pattern's halves.
            string embSimilCond = useEmbeddings ? "AND cube(me.feat1) <-> cube(@pattEmb1) < @embThr AND cube(me.feat2) <-> cube(@pattEmb2) < @embThr " : "";
            if (useEmbeddings)
            {
                cmd.Parameters.AddWithValue("@embThr", embThr);
                cmd.Parameters.AddWithValue("@pattEmb1", pattEmb1);
                cmd.Parameters.AddWithValue("@pattEmb2", pattEmb2);
            }
            // WPF Rect takes x, y, width and height, so the probe spans (0.01, 0.01) to (1.0,
            // 1.0). A place that covers the probe counts as the whole frame and adds no filter.
            // Otherwise the condition keeps objects whose l, t, r, b box overlaps the place,
            // touching edges included.
            bool isRegion = !pars.place.Contains(new Rect(0.01, 0.01, 0.99, 0.99));
            string placeCondition = "";
            if (isRegion)
            {
                placeCondition = "AND @r >= l AND @b >= t AND @l <= r AND @t <= b";
                cmd.Parameters.AddWithValue("@r", pars.place.Right);
                cmd.Parameters.AddWithValue("@b", pars.place.Bottom);
                cmd.Parameters.AddWithValue("@l", pars.place.Left);
                cmd.Parameters.AddWithValue("@t", pars.place.Top);
            }
            // Rows are ordered by time, then by id, and cut to pars.objectsNum rows.
            string queryText =
                "select * from motionobjects mo" + moEmbJoin + " where (" + cameraCondition + ") " + moEmbOn + " " + arcMinTimeCond + " " + objTypeCond2 + " " + subClassesCond2 + " " + placeCondition + " " + arcMinTimeCond2 + " " + embSimilCond +
                $"ORDER BY mo.timestmp, mo.id limit {pars.objectsNum};";
            cmd.CommandText = queryText;
        }

        /// <summary>
        /// An empty list adds no type filter. Otherwise the types are joined with OR inside
        /// parentheses, using each enum value's integer, e.g. two classes give "(mo.objtype = a OR
        /// mo.objtype = b)".
        /// </summary>
        private static string ObjectTypeCondition(IReadOnlyList<PossibleClasses> objectTypes)
        {
            string ret = "";
            if (objectTypes.Count > 0)
            {
                ret = "(";
                // Могут быть искомые объекты разных типов
                for (int i = 0; i < objectTypes.Count; i++)
                {
                    if (i > 0) ret += " OR ";
                    ret += $"mo.objtype = {(int)objectTypes[i]}";
                }

                ret += ")";
            }

            return ret;
        }

        /// <summary>
        /// A null or empty list, or one whose first entry is 0, means no subtype filter, whatever
        /// follows the 0. [3, 5] gives "(mo.objsubtype = 3 OR mo.objsubtype = 5)".
        /// </summary>
        private static string SubClassesCondition(IReadOnlyList<int> subClasses)
        {
            if (subClasses == null || subClasses.Count == 0) return "";
            if (subClasses[0] == 0) return "";
            string ret = "(";
            for (int i = 0; i < subClasses.Count; i++)
            {
                if (i > 0) ret += " OR ";
                ret += $"mo.objsubtype = {subClasses[i]}";
            }

            ret += ")";
            return ret;
        }
    }
}
