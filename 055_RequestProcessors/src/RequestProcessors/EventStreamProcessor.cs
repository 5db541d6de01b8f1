/*
 * Streams camera-channel events to an authenticated client as newline-separated JSON records over
 * one long-lived response. ProcessRequest closes the request input and reads the filter, channelid
 * and mode parameters. It attaches a shared event queue, under one subscription id, to each
 * channel the user may watch live. SendEvents then loops until StopStreaming sets the exit flag,
 * writing keep-alives during quiet periods, throttling repeated motion events per channel and
 * dropping events without an HTTP-visible description. In demo mode it writes a synthetic event
 * every second instead, and its finally block detaches every recorded channel and disposes the
 * queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using ServerCore;

using TimeHelper = ServerCore.TimeHelper;
using KeepAliveEvent = Gardalor.ClientServer.KeepAliveEvent;
namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(NeedAuth = true, RequestName = "event", RequestProcessorType = typeof(EventStreamProcessor))]
	class EventStreamProcessor : RequestProcessorBase
	{
        private static readonly Guid FireAlarmArduinoId = Guid.Parse("C9D6D086-C965-4CF8-AEF6-85B3894E3A4A");
        /// <summary>
        /// When the filter asks for this id, the stream subscribes to FireAlarmArduinoId instead
        /// and passes this id to the serializers as the substitute.
        /// </summary>
        private static readonly Guid GenericBadTriggerId = Guid.Parse("B102C212-4E53-3BA0-83A3-E761274BCBA9");
	    private bool _demoMode;
	    /// <summary>
	    /// Set only when GetRequestParams swaps the filter id; otherwise null, and handed as is to
	    /// both serializers.
	    /// </summary>
	    private Guid? _substitutedEventId;
	    /// <summary>
	    /// Written by StopStreaming and polled by both send loops, so a loop notices it only after
	    /// its current dequeue or sleep returns.
	    /// </summary>
	    private bool _exitFlag;
	    private bool _justOneCamera;
	    private Guid _selectedCameraId;
	    private Guid _selectedEventId;
	    private readonly List<Guid> _subscribedChannelIds = new List<Guid>();
	    /// <summary>
	    /// The same id is used to attach the queue to each channel and later to detach it.
	    /// </summary>
	    private readonly Guid _subscriptionId = Guid.NewGuid();
	    private readonly InfoChannelEventQueue _queueEvent = new InfoChannelEventQueue(500);
	    /// <summary>
	    /// Per-channel tick of the last forwarded motion event; a no-motion event removes the entry
	    /// so the next motion event passes at once.
	    /// </summary>
	    private readonly Dictionary<Guid, int> _lastMotionStatusTimestamps = new Dictionary<Guid, int>();
	    private readonly EventJsonWriter _jsonConverter;
	    private readonly ChannelProvider _rtProvider;
	    private readonly IChannelsConfigReader _channelsCfgRdr;

        public EventStreamProcessor(ChannelProvider rtProvider, IChannelsConfigReader channelsCfgRdr)
        {
	        this._rtProvider = rtProvider;
	        this._channelsCfgRdr = channelsCfgRdr;
	        this._jsonConverter = new EventJsonWriter(channelsCfgRdr);
        }

	    protected override void AfterConstruct()
		{
			MyResponse.KeepAlive = true;
			MyResponse.SendChunked = false;
			MyResponse.ContentType = "application/json";
			MyResponse.ContentEncoding = Encoding.UTF8;
			SetServletOutput();
		}

		/// <summary>
		/// Returns false after it has already written and closed the response, so the caller must
		/// stop; true means every given parameter was accepted.
		/// </summary>
		private bool GetRequestParams()
		{
			if (RequestParameters.TryGetValue("filter", out var filterValue))
			{
				if (!Guid.TryParse(filterValue, out _selectedEventId))
				{
					WriteResultAndClose(HttpStatusCode.BadRequest, "Wrong filter option. Failed parsing value.");
					return false;
				}

				if (_selectedEventId == GenericBadTriggerId)
				{
					_selectedEventId = FireAlarmArduinoId;
					_substitutedEventId = GenericBadTriggerId;
				}

				// Checked after substitution, so the replacement id must itself have an
				// HTTP-visible description.
				if (!IsEventExists(_selectedEventId))
				{
					WriteResult205AndClose("Wrong filter option. Event not found.");
					return false;
				}
			}

			if (RequestParameters.ContainsKey("channelid"))
			{
				// The parse result is ignored; an unparsable value leaves Guid.Empty, and the
				// config lookup for it decides the outcome.
				Guid.TryParse(RequestParameters["channelid"], out _selectedCameraId);
				var channelCfg = _channelsCfgRdr.FindChannelConfig(_selectedCameraId);
				if (channelCfg == null || channelCfg.Bindings.IsRealTimeForbidden(Login.Group))
				{
					// Refused access is answered with status 200 and a message, not an error code.
					WriteResultAndClose(HttpStatusCode.OK, "User has no access to specified camera or camera ID invalid");
					return false;
				}

				_justOneCamera = true;
			}

			if (RequestParameters.TryGetValue("mode", out var mode))
			{
				// Any other mode value is ignored and the normal stream is used.
				if (string.Compare(mode, "demo", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					_demoMode = true;
				}
			}

			return true;
		}

		private void SubscribeForChannelEvents()
		{
			// For a single camera its id is recorded even if attaching fails, so SendEvents does
			// not report an empty channel list.
			if (_justOneCamera)
			{
				TrySubscribeForEvents(_selectedCameraId);
				_subscribedChannelIds.Add(_selectedCameraId);
			}
			else
			{
				// Only enabled channels the user's group may view live; channels with no real-time
				// object are skipped and not recorded.
				var channelIds = _channelsCfgRdr.GetAllConfigs()
					.Where(channelConfig => !channelConfig.ChDef.IsDisabled)
					.Where(channelConfig => !channelConfig.Bindings.IsRealTimeForbidden(Login.Group))
					.Select(channelConfig => channelConfig.ChDef.Id);
				foreach (var channelId in channelIds)
				{
					if (!TrySubscribeForEvents(channelId)) continue;
					_subscribedChannelIds.Add(channelId);
				}
			}
		}

		private bool TrySubscribeForEvents(Guid channelId)
		{
			var channel = _rtProvider.GetRealTimeCameraChannel(channelId, RequestThreadData);
			if (channel == null) return false;
			// With a filter the queue receives only the selected event type; otherwise it receives
			// every event of the channel.
			if (_selectedEventId != Guid.Empty)
			{
				channel.AttachEventQueue(this._subscriptionId, _queueEvent, _selectedEventId);
			}
			else
			{
				channel.AttachEventQueue(_subscriptionId, _queueEvent);
			}

			return true;
		}

		private void UnsubscribeFromChannelsEvents()
		{
			foreach (var channelId in _subscribedChannelIds)
			{
				StopListenToChanelEvent(channelId);
			}
		}

		private void StopListenToChanelEvent(Guid channelId)
		{
			var channel = _rtProvider.GetRealTimeCameraChannel(channelId, RequestThreadData);
			channel?.DetachEventQueue(_subscriptionId);
		}

		/// <summary>
		/// An event counts as known only if the catalog describes it, its type is used by the HTTP
		/// API and it has a non-empty GUI name.
		/// </summary>
		private static bool IsEventExists(Guid eventId)
		{
			return AnalyticsQueryCatalog.Instance.DescriptionMap.TryGetValue(eventId, out var eventDescription)
				   && HttpEventFieldMapper.IsUsedInHttpApi(eventDescription.EventType) && !string.IsNullOrEmpty(eventDescription.GUIName);
		}

		private void SendEvents()
		{
			try
			{
				// Nothing subscribed: answer 205 and return; the finally block still detaches and
				// disposes the queue.
				if (_subscribedChannelIds.Count == 0)
				{
					WriteResult205AndClose("Channels not found");
					return;
				}

				if (_demoMode)
				{
					DemoModeEventSendingRoutine();
					return;
				}

				var lastWriteTick = Environment.TickCount;
				var writer = new StreamWriter(MyResponse.OutputStream, Encoding.UTF8) {AutoFlush = true};

				while (!_exitFlag)
				{
					// Null means nothing arrived within the wait.
					var coreEvent = _queueEvent.Dequeue(1000);
					if (coreEvent == null)
					{
						// Keeps waiting until 5000 ms have passed since the last write; the
						// keep-alive then passes the filter and resets lastWriteTick when written.
						if (!TimeHelper.HasElapsed(ref lastWriteTick, 5000))
							continue;
						// prepare keepalive event
						var keepAlive = new KeepAliveEvent {Comment = "KeepAlive"}; //for empty channel
						// Channel id Guid.Empty marks the keep-alive as not belonging to any
						// camera.
						coreEvent = CoreEvent.CreateChannelEvent(Guid.Empty, keepAlive,
							EventInitiatorFactory.CreateSystemInitiator(SystemInitiatorTypes.Server));
						coreEvent.RawEvent.EventTime = DateTime.UtcNow;
					}

					var rawEvent = coreEvent.RawEvent;
					// The first motion event on a channel passes and stores its tick; later ones
					// pass only when CheckMilliseconds(lastTick, 1000) is true, which restarts the
					// interval.
					if (rawEvent is MotionDetectionEvent)
					{
						if (!_lastMotionStatusTimestamps.TryGetValue(coreEvent.ChannelId, out var lastTick))
						{
							_lastMotionStatusTimestamps.Add(coreEvent.ChannelId, Environment.TickCount);
						}
						else
						{
							if (!TimeHelper.CheckMilliseconds(lastTick, 1000)) continue;
							_lastMotionStatusTimestamps[coreEvent.ChannelId] = Environment.TickCount;
						}
					}
					else if (rawEvent is NoMotionDetectionEvent && _lastMotionStatusTimestamps.ContainsKey(coreEvent.ChannelId))
					{
						_lastMotionStatusTimestamps.Remove(coreEvent.ChannelId);
					}

					if (IsIsEventPassFilter(rawEvent))
					{
						var jsonRecord = EventJsonSerializer.SerializeEvent(coreEvent, _substitutedEventId, _channelsCfgRdr);

						writer.WriteLine(jsonRecord);
						lastWriteTick = Environment.TickCount;
					}
				}
			}
			finally
			{
				CloseServletOutput();
			}
		}

	    /// <summary>
	    /// Looks up the event type's GUID in the catalog; a keep-alive passes whatever the lookup
	    /// returns.
	    /// </summary>
	    private static bool IsIsEventPassFilter(RawEvent rawEvent)
	    {
		    var eventDescriptionExists = IsEventExists(rawEvent.GetType().GUID);
		    return rawEvent is KeepAliveEvent || eventDescriptionExists;
	    }

        /// <summary>
        /// Writes one FireAlarmArduinoId-type event per second, built without running its
        /// constructor so only EventTime is set, through EventJsonWriter rather than the serializer
        /// used by SendEvents; the queue is never read here.
        /// </summary>
        private void DemoModeEventSendingRoutine()
        {
	        var writer = new StreamWriter(MyResponse.OutputStream, Encoding.UTF8) {AutoFlush = true};
	        while (!_exitFlag)
	        {
                var eventDescription = AnalyticsQueryCatalog.Instance.DescriptionMap[FireAlarmArduinoId];

                var ev = (RawEvent) FormatterServices.GetUninitializedObject(eventDescription.EventType);
                ev.EventTime = DateTime.UtcNow;

                var coreEvt = CoreEvent.CreateChannelEvent(Guid.Empty, ev,
                    EventInitiatorFactory.CreateSystemInitiator(SystemInitiatorTypes.Server));

                // Re-read through the created instance's type GUID.
                eventDescription =
                    AnalyticsQueryCatalog.Instance.DescriptionMap[coreEvt.RawEvent.GetType().GUID];

				var notification = new EventContext(coreEvt.RawEvent, coreEvt.ChannelId, coreEvt.EventCategory,
					_substitutedEventId, eventDescription);
				
				var jsonEvent = _jsonConverter.WriteEvent(notification);
                writer.WriteLine(jsonEvent);
			    Thread.Sleep(1000);
		    }
        }

        public override void ProcessRequest()
		{
		    ActivityLog.Write("Events");
			// The body is closed unread; all input comes from the request parameters.
			GetUsedInput().GetInputStream().Close();
			if (!GetRequestParams()) return;

			SubscribeForChannelEvents();

			SendEvents();
		}

	    /// <summary>
	    /// Runs from the finally block of SendEvents, after both the normal and demo loops.
	    /// </summary>
	    private void CloseServletOutput()
		{
	        UnsubscribeFromChannelsEvents();
	        
			_queueEvent.Dispose();
		}

		/// <summary>
		/// The channel list is ignored; the whole stream stops.
		/// </summary>
		public override void StopStreaming(IEnumerable<Guid> channels)
		{
			_exitFlag = true;
		}
	}
}
