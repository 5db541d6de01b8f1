/*
 * Finds stored face-detection events for one channel and turns each into a FramePartLink carrying
 * the face id, channel, time and box on the frame. FindFramePartLinks gets the archive's start
 * time and builds a Firebird SELECT whose filters come from the search parameters. It binds the
 * matching parameters on the caller's command, then reads rows through the ArchiveTable and
 * materializes each as a FaceDetectedEvent. BuildChannelCondition writes the per-channel source
 * and time clause and adds its index-suffixed parameters to the same collection, so clause text
 * and parameters have to be built against one command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Analysis;
using Gardalor.Archiving.ExternalSync;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Search;
using FirebirdSql.Data.FirebirdClient;
using MacroscopSdk;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Archiving;
using ArchiveCommon;
namespace ArchiveStorage
{
    internal class FramePartSearcher
    {
        private readonly Action<string, Guid, InteractiveSearchParams, Exception> _log;
        
        public FramePartSearcher(Action<string, Guid, InteractiveSearchParams, Exception> log)
        {
            _log = log;
        }
        
        /// <summary>
        /// Returns at most limit links when limit is positive, oldest first. Each row must lie
        /// strictly inside the channel's own FromTime..ToTime, no later than searchParams.toTime
        /// and no earlier than the archive start. Parameters are only appended to command here,
        /// never cleared.
        /// </summary>
        public List<FramePartLink> FindFramePartLinks(FbCommand command, Guid archiveId,
            InteractiveSearchChannelParams channelParams, InteractiveSearchParams searchParams, ILogicDriveService driveService,
            ArchiveTable table, int limit)
        {
            var             channel  = channelParams.Channel;
            var             fromTime = channelParams.FromTime;
            var             result   = new List<FramePartLink>(searchParams.objectsNum);
            
            // Rect takes (x, y, width, height), so the test box spans 0.01..1.0. A full-frame
            // place of (0,0,1,1) contains it and adds no filter; a place of (0,0,0.5,0.5) does
            // not, which turns on the overlap test.
            var usePlace = !searchParams.place.Contains
                (new Rect(0.01, 0.01, 0.99, 0.99)); //если область по умолчанию, то критерий не добавляем 
            
            // Sizes are frame fractions. A limit counts as unset only when both sides are at the
            // default; if either side is tighter, both width and height of that limit are bound.
            var useMaxSize = !new[] { searchParams.maxSizeW, searchParams.maxSizeH }.All(v => v >= 0.99); //зона по умолчанию
            var useMinSize = !new[] { searchParams.minSizeW, searchParams.minSizeH }.All(v => v <= 0.01); //зона по умолчанию
            var channels       = new List<Guid> { channel };
            var archiveMinTime = FirebirdDbManager.GetArchiveStartTime(archiveId, driveService, channels);
            
            // Without a known archive start time nothing is queried: the call is logged and the
            // empty list returned.
            if (!archiveMinTime.HasValue)
            {
                _log("FindFaces minTime=null", archiveId, searchParams, null); return result;
            }
            // The condition covers only this channel: its source id and its own time range.
            var channelsCondition = BuildChannelCondition(0, channelParams, command.Parameters, "", searchParams, false);
            // Only placeholders 0, 1, 2, 5, 7, 9 and 10 appear in the text. The place clause keeps
            // rows whose stored l..r, t..b box overlaps the search rectangle, touching edges
            // included. FIRST n is emitted only for a positive limit, and ordering by id after
            // timestmp fixes which rows it keeps when timestamps tie.
            command.CommandText = String.Format("select {7} * from {0} WHERE timestmp <= @endtime {1} AND ({2}) {5} {9} {10} ORDER BY timestmp, id;"
                , ConfigHub.GetInstance().EventDescriptions[typeof(FaceDetectedEvent).GUID]
                    .DatabaseName, 
                    
                  " AND timestmp >= @archiveMinTime", 
                  
                  channelsCondition, 
                  
                  "", 
                  
                  "", 
                  
                  usePlace
                    ? " AND @r >= l AND @b >= t AND @l <= r AND @t <= b "
                    : "", 
                  
                  "", 
                  
                  limit > 0
                    ? "FIRST " + limit
                    : "",
                  
                  "",
                  
                  useMaxSize ? " AND ((r - l) <= @maxW) AND ((b - t) <= @maxH) " : "",
                  useMinSize ? " AND ((r - l) >= @minW) AND ((b - t) >= @minH) " : "");
                 
            if (channel != Guid.Empty)
                command.Parameters.AddWithValue("@srcid", channel);
            
            command.Parameters.AddWithValue("@timestmp",    ArchiveTable.ToDbValue(ArchiveDbDataType.Time, fromTime));
            command.Parameters.AddWithValue("@mintimestmp", ArchiveTable.ToDbValue(ArchiveDbDataType.Time, archiveMinTime.Value));
            command.Parameters.AddWithValue("@archiveMinTime", ArchiveTable.ToDbValue(ArchiveDbDataType.Time, archiveMinTime.Value));
            
            command.Parameters.AddWithValue("@endtime", ArchiveTable.ToDbValue(ArchiveDbDataType.Time, searchParams.toTime));
            
            if (usePlace)
            {
                command.Parameters.AddWithValue("@r", searchParams.place.Right);
                command.Parameters.AddWithValue("@b", searchParams.place.Bottom);
                command.Parameters.AddWithValue("@l", searchParams.place.Left);
                command.Parameters.AddWithValue("@t", searchParams.place.Top);
            }
            if (useMaxSize) 
            {
                command.Parameters.AddWithValue("@maxW", searchParams.maxSizeW); command.Parameters.AddWithValue("@maxH", searchParams.maxSizeH);
            }
            if (useMinSize)
            {
                command.Parameters.AddWithValue("@minW", searchParams.minSizeW); command.Parameters.AddWithValue("@minH", searchParams.minSizeH);
            }
            using (var reader = command.ExecuteReader())
            {
                // ReadNextRow loads each row into table, and the converter reads it back from
                // there, so each row is converted before the next one is read.
                while (table.ReadNextRow(reader))
                {
                    var record    = EventRecordConverter.ToRecordSet(table);
                    var coreEvent = CoreEventFactory.MaterializeCoreEvent(ConfigHub.GetInstance().EventDescriptions[typeof(FaceDetectedEvent).GUID], record, true);
                    var face      = (FaceDetectedEvent)(coreEvent).RawEvent;

                    // The box is built from corners (L,T) and (R,B). The channel is taken from the
                    // event, not from the request.
                    var link = new FramePartLink(face.Id, coreEvent.ChannelId, face.EventTime, null, new Rect(new Point(face.L, face.T), new Point(face.R, face.B)), 
                        null, FramePartLinkType.Detector); result.Add(link);
                }
            }
            return result;
        }
        
        private static string BuildChannelsCondition(InteractiveSearchParams searchParams, FbParameterCollection parameters,
            string prefix = "",
            bool continueFromStartObject = false)
        {
            string condition = null; int index = 0;

            foreach (InteractiveSearchChannelParams channelParams in searchParams.ChannelParams)
            {
                var channelCondition = BuildChannelCondition(index, channelParams, parameters, prefix, searchParams, continueFromStartObject);
                if (channelCondition != "")
                    if (condition == null) condition = channelCondition; else condition += " OR " + channelCondition;
                index++;
            }
            return condition;
        }

        /// <summary>
        /// When continuing, it matches only rows at exactly FromTime whose id is above StartObject,
        /// or returns "" if there is no start object. Otherwise it matches rows strictly between
        /// FromTime and ToTime. Prefix "mi." makes the id column moid. The three suffixed
        /// parameters are added even for an empty clause.
        /// </summary>
        private static string BuildChannelCondition(int index, InteractiveSearchChannelParams channelParams, FbParameterCollection parameters,
            string                             prefix, InteractiveSearchParams searchParams,
            bool                               continueFromStartObject)
        {
            var channel = channelParams.Channel; var startObject = channelParams.StartObject; var idColumn = prefix == "mi." ? "moid" : "id"; var condition = "";

            if (continueFromStartObject)
            {
                if (startObject != Guid.Empty)
                {
                    var startCondition = String.Format
                    (
                        " (" + prefix + "timestmp = @starttime{0} AND " + prefix + idColumn + " > @startid{0}) ", index
                    );
                    parameters.AddWithValue(String.Format("@startid{0}", index), ArchiveTable.ToDbValue(ArchiveDbDataType.IdxText, startObject));
                    condition = String.Format
                    (
                        "(" + prefix + "srcid = @srcid{0} AND {1} {2})"
                      , index, startCondition, ""
                          );
                }     
            }
            else
            { 
                condition = String.Format      
                (
                    "(" + prefix + "srcid = @srcid{0} AND " + prefix + "timestmp > @starttime{0} {2} AND " + prefix +
                    "timestmp < @endtime{0})"
                  , index, "", ""
                                      );
            }  
            parameters.AddWithValue(String.Format("@starttime{0}", index), ArchiveTable.ToDbValue(ArchiveDbDataType.Time, channelParams.FromTime)); 
            parameters.AddWithValue(String.Format("@endtime{0}",   index), ArchiveTable.ToDbValue(ArchiveDbDataType.Time, channelParams.ToTime));
            parameters.AddWithValue(String.Format("@srcid{0}",     index), ArchiveTable.ToDbValue(ArchiveDbDataType.IdxText,   channel));
            return condition;
        }   
    }
}
