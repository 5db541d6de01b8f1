/*
 * Answers "specialarchiveevents" requests with the archived special events of one event id. Query
 * parameters give the time range, a required event id and an optional channel id. Channels are
 * limited to those whose archive is not forbidden to the current user's group. Each found event
 * whose type is used in the HTTP API becomes one JSON object. The objects are joined into an array
 * or simply run together, depending on the Accept header, and written as one chunked UTF-8 body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Archiving.ArchiveUIEvent;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Events;
using Gardalor.Utils;
using Logging;
using Macroscop.Common;
using ServerCore;

namespace RequestProcessors {
	[RawRequestProcessorRegInfo(NeedAuth = true, RequestName = "specialarchiveevents", RequestProcessorType = typeof(SpecialArchiveEventsProcessor))]
	internal class SpecialArchiveEventsProcessor : ChannelProcessorBase {
		private readonly ArchiveQueryService _archiveQueryService;
		private readonly IChannelsConfigReader _channelsConfigReader;
		private readonly EventJsonWriter _eventWriter;
		/// <summary>
		/// Per-request query values, set by CheckAndInitParams before any archive query reads them.
		/// </summary>
		private DateTime _startTime;
		private DateTime _endTime;
		private Guid _eventId = Guid.Empty;
		private Guid _channelId = Guid.Empty;

		public SpecialArchiveEventsProcessor(
			RequestContext2 httpContext, IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader,
			ArchiveQueryService archiveQueryService)
			: base(httpContext, authorizator, channelsConfigReader) {
			_eventWriter = new EventJsonWriter(channelsConfigReader);
			_channelsConfigReader = channelsConfigReader;
			_archiveQueryService = archiveQueryService;
		}

		/// <summary>
		/// The reply is set up as chunked, non-keep-alive JSON open to any origin before the base
		/// setup runs.
		/// </summary>
		protected override void AfterConstruct() {
			HttpContext_.SendChunked(true);
			HttpContext_.KeepAlive(false);
			HttpContext_.ContentType("application/json");
			HttpContext_.Charset(Encoding.UTF8);
			HttpContext_.SetHeader("Access-Control-Allow-Origin", "*");
			base.AfterConstruct();
		}

		public override void ProcessRequest() {
			ActivityLog.Log("SpecialArchiveEvents");
			Request_.QueryParams().Close();
			if (!CheckAndInitParams()) {
				return;
			}
			ArchiveEventFinder archive = _archiveQueryService.GetArchive();
			// With a channel id, the list holds that id only if the user may see its archive,
			// otherwise it is empty; without one, every allowed channel is queried.
			IEnumerable<Guid> channelGuids = (_channelId != Guid.Empty)
				? GetAllowedChannelIds().Where(id => id == _channelId).ToList()
				: GetAllowedChannelIds();
			List<string> result = MakeJSonObjects(channelGuids, archive);
			string strResult = MakeFinalJsonString(result);
			using (var stream = new StreamWriter(HttpContext_.WriteStream(), Encoding.UTF8)) {
				stream.AutoFlush = true;
				stream.Write(strResult);
			}
		}

		/// <summary>
		/// With Accept exactly "application/json", objects {a} and {b} give "[{a},{b}]"; any other
		/// value, including one with a charset, gives "{a}{b}". No events give "[]" or an empty
		/// string.
		/// </summary>
		private string MakeFinalJsonString(List<string> objects) {
			string delimeter = string.Empty;
			string objTemplate = "{0}";
			if (Request_.HttpHeaders()["Accept"] == "application/json") {
				delimeter = ",";
				objTemplate = "[{0}]";
			}

			var resultString = string.Join(delimeter, objects);
			resultString = string.Format(objTemplate, resultString);
			return resultString;
		}

		/// <summary>
		/// Checks run in order and stop at the first failure. Only a missing or malformed eventid
		/// prints its own error here. A bad channelid is ignored and leaves Guid.Empty, which means
		/// all allowed channels.
		/// </summary>
		private bool CheckAndInitParams() {
			if (!CheckInputParameters()) {
				return false;
			}
			if (!GetDate("starttime", out _startTime)) {
				return false;
			}
			if (!GetDate("endtime", out _endTime)) {
				return false;
			}

			//eventid & channelid
			if (!GetGuid("eventid", out _eventId)) {
				PrintErrorAndStatus("eventid is required");
				return false;
			}
			GetGuid("channelid", out _channelId);
			return true;
		}

		/// <summary>
		/// Returns false with Guid.Empty both when the parameter is absent and when it does not
		/// parse.
		/// </summary>
		private bool GetGuid(string paramName, out Guid guid) {
			guid = Guid.Empty;
			if (!GetParams.ContainsKey(paramName)) {
				return false;
			}
			return Guid.TryParse(GetParams[paramName], out guid);
		}

		/// <summary>
		/// Matches the given channels strictly, takes every event category and uses the parsed time
		/// range.
		/// </summary>
		private SpecialEventsQuery GetArchiveQuery(IEnumerable<Guid> channelGuids, Guid eventId) {
			var selectedChannels = SelectedItemsStrict<Guid>.CreateStrictSelective(channelGuids);
			var anEventId = eventId;
			return new SpecialEventsQuery(selectedChannels, anEventId, SelectedItems<EventCategories>.CreateAll(),
				_startTime, _endTime);
		}

		private List<string> MakeJSonObjects(IEnumerable<Guid> channelGuids, ArchiveEventFinder archive) {
			var query = GetArchiveQuery(channelGuids, _eventId);
			var foundevents = archive.FindSpecialEvents(query);
			return SaveFoundEvents(foundevents);
		}

		private List<string> SaveFoundEvents(FindSpecialEventsResult results) {
			var jsonObjects = new List<string>();
			// Events whose raw type is not mapped for the HTTP API are dropped. The rest are
			// described through the catalog, keyed by the GUID of their type.
			foreach (var arcevent in results.Events) {
				if (!HttpEventFieldMapper.IsUsedInHttpApi(arcevent.RawEvent.GetType())) {
					continue;
				}
				var eventDescription = AnalyticsQueryCatalog.GetInstance()
					.EventDescriptions[arcevent.RawEvent.GetType().GUID];
				var jsonmodel = new EventContext(
					arcevent.RawEvent,
					arcevent.ChannelId,
					arcevent.EventCategory,
					null, eventDescription);

				var serializedCollections = _eventWriter.WriteEvent(jsonmodel);
				jsonObjects.Add(serializedCollections);
			}
			return jsonObjects;
		}


		/// <summary>
		/// Evaluated lazily, so the user's group is read as the sequence is enumerated.
		/// </summary>
		private IEnumerable<Guid> GetAllowedChannelIds() {
			return _channelsConfigReader.GetAllConfigs()
				.Where(channelConfig => !channelConfig.Bindings.IsArchiveForbidden(CurrentUser().Group))
				.Select(channelConfig => channelConfig.ChDef.Id);
		}
	}
}
