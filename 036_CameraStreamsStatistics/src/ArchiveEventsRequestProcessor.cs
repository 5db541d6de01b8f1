/*
 * Answers an authenticated HTTP request for archived events of the request's channel and writes
 * them back as a JSON array. ProcessRequest closes the request body and calls RecvParameters,
 * which stores the event id, time range and limit in fields. MakeSelectedParameters turns those
 * fields into an ArchiveEventQuery, and the event finder from the injected archive runs it. The
 * second MakeResult overload then keeps only the events the converter supports and serializes
 * their DTOs. Response headers are set once in AfterConstruct, before any request is processed.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Events.Dto;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.RealTimeFrameProviding;
using Frames2;
using Imaging;
using ServerCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// NeedAuth is set here, and CheckAuthentication still runs first in RecvParameters.
    /// </summary>
    [RawRequestProcessorRegInfo(RequestName = "archiveevents", NeedAuth = true, RequestProcessorType = typeof(ArchiveEventsRequestProcessor))]
    internal class ArchiveEventsRequestProcessor : RequestProcessorBase
    {
        public ArchiveEventsRequestProcessor(RequestContext httpWebSocketRequest, IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader, IEventArchive archiveIndexerRegistry) : base(httpWebSocketRequest, authorizator, channelsConfigReader)
        {
            _archiveIndexerRegistry = archiveIndexerRegistry;
            _serializer = new LiveEventDtoConverter();
        }

        /// <summary>
        /// Sets up the response as UTF-8 JSON with CORS open to any origin and any header, and
        /// keeps the connection open after the response; CompleteConstruction is called only after
        /// these settings are in place.
        /// </summary>
        protected override void AfterConstruct()
        {
            GetResponse().SetEnableCors(true);
            GetResponse().SetCloseAfterResponse(false);
            GetResponse().SetContentType("application/json");
            GetResponse().SetContentEncoding(Encoding.UTF8);
            GetResponse().SetHeaderValue("Access-Control-Allow-Origin", "*");
            GetResponse().SetHeaderValue("Access-Control-Allow-Headers", "*");
            CompleteConstruction();
        }

        //eventId=00000000-0000-0000-0000-000000000000&starttime=2019-12-24T14:48:02.289Z&endtime=2021-01-26T14:48:02.289Z
        public override void ProcessRequest()
        {
            // The request body is not read, because every parameter comes from GetParameters, so
            // it is closed before parsing.
            GetRequest().GetInputStream().Close();
            if (!RecvParameters())
            {
                return;
            }

            var indexer = _archiveIndexerRegistry.GetEventFinder();
            var stringResult = MakeResult(indexer);
            // A null or empty serializer result is replaced with "[]", so the client gets a JSON
            // array rather than an empty body.
            if (string.IsNullOrEmpty(stringResult))
                stringResult = "[]";
            // AutoFlush pushes each write straight to the output stream; disposing the writer also
            // disposes the response output stream it wraps.
            using (var writer = new StreamWriter(GetResponse().GetOutputStream(), Encoding.UTF8) { AutoFlush = true })
            {
                writer.Write(stringResult);
            }
        }

        /// <summary>
        /// Returns false when authentication fails, or after sending 400 when eventid is missing or
        /// not a GUID. The optional fields fall back to defaults: start becomes DateTime.MinValue,
        /// end becomes the current UTC time, and the limit becomes 10. For example, a request with
        /// only eventid searches the whole archive up to now with limit 10.
        /// </summary>
        private bool RecvParameters()
        {
            if (!CheckAuthentication())
            {
                return false;
            }

            GetChannelId();
            if (!RecvEventId(Field_EventId, out _cameraEventId))
            {
                SendResponse(HttpStatusCode.BadRequest, $"{Field_EventId} is required");
                return false;
            }
            if (!RecvDateTime(Field_StartTime, out _starttime))
            {
                _starttime = DateTime.MinValue;
            }
            if (!RecvDateTime(Field_EndTime, out _endTime))
            {
                _endTime = DateTime.UtcNow;
            }
            if (!RecvInt(Field_SearchLimit, out _searchLimit))
            {
                _searchLimit = 10; 
            }

            return true;
        }

        /// <summary>
        /// Each Recv helper resets its out value, then returns false when the key is absent or the
        /// text does not parse, leaving the caller to pick the default.
        /// </summary>
        private bool RecvEventId(string field, out Guid result)
        {
            result = Guid.Empty;
            if (!GetParameters().ContainsKey(field)) return false;
            return Guid.TryParse(GetParameters()[field], out result);
        }

        private bool RecvInt(string field, out int result)
        {
            result = 0;
            if (!GetParameters().ContainsKey(field)) return false;
            return int.TryParse(GetParameters()[field], out result);
        }

        private bool RecvDateTime(string field, out DateTime result)
        {
            result = default(DateTime);
            if (!GetParameters().ContainsKey(field)) return false;
            return DateParser.TryParse(GetParameters()[field], ref result);
        }

        /// <summary>
        /// Restricts the search strictly to the request's single channel, takes all event
        /// categories and the parsed time range and limit, and passes fixed values for the other
        /// positional arguments.
        /// </summary>
        private ArchiveEventQuery MakeSelectedParameters(Guid cameraEventId)
        {
            var camerasSelected = SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { GetChannelId() });
            return new ArchiveEventQuery(
                camerasSelected,
                cameraEventId,
                SelectedItems<EventCategories>.CreateAll(),
                _starttime,
                _endTime,
                false,
                0,
                _searchLimit,
                null,
                null,
                true,
                null);
        }

        private string MakeResult(IArchiveEventFinder indexer)
        {
            var selectedParameters = MakeSelectedParameters(_cameraEventId);
            var searchResult = indexer.Search(selectedParameters);
            return MakeResult(searchResult);
        }

        private string MakeResult(FindSpecialEventsResult searchResult)
        {
            var eventResponseParams = new List<EventResponseParams>();
            // Events whose raw type is not listed by the converter are skipped, so unsupported
            // kinds never reach ConvertEvent and are left out of the output.
            foreach (CoreEvent item in searchResult.Events)
            {
                var type = item.RawEvent.GetType();
                if (!_serializer.EventTypes().Contains(type)) 
                    continue;
           
                var dto = _serializer.ConvertEvent(item);
                var params2 = new EventResponseParams()
                {
                    EventName = dto.EventName,
                    Event = dto
                };
                eventResponseParams.Add(params2);
            }

            return JsonHelper.Serialize(eventResponseParams);
        }

        private const string Field_EventId = "eventid";
        private const string Field_StartTime = "starttime";
        private const string Field_EndTime = "endtime";
        private const string Field_SearchLimit = "searchlimit";

        private readonly LiveEventDtoConverter _serializer;
        private readonly IEventArchive _archiveIndexerRegistry;
        /// <summary>
        /// The query fields are filled by RecvParameters and read by MakeSelectedParameters, so
        /// RecvParameters must succeed before MakeResult runs.
        /// </summary>
        private Guid _cameraEventId = Guid.Empty;
        private DateTime _starttime;
        private DateTime _endTime;
        private int _searchLimit = 10;
    }
}
