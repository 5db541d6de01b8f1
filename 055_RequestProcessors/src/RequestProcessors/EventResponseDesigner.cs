/*
 * Turns a core event into a websocket success response, picking a converter and JSON settings by
 * EventFormat. The Dto format uses default serializer settings; the Raw format writes type names
 * into objects through a custom binder. Any failure is logged and reported as false.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Events.Dto;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Logging;
using Newtonsoft.Json;
using ServerCore;

namespace RequestProcessors
{
    internal class EventResponseDesigner : IEventDispatcher, IAnalyticsLifecycle
    {
        private readonly ClientResponder _mSuccessful;
        private readonly ConcurrentDictionary<EventFormat, IEventConverter> _mDesigners = new ConcurrentDictionary<EventFormat, IEventConverter>();
        private readonly ConcurrentDictionary<EventFormat, JsonSerializerSettings> _mSettings = new ConcurrentDictionary<EventFormat, JsonSerializerSettings>();

        public EventResponseDesigner(ClientResponder clientResponder)
        {
            _mSuccessful = clientResponder;
            _mDesigners[EventFormat.Dto] = new LiveEventDtoConverter();
            _mDesigners[EventFormat.Raw] = new ArchiveServerDtoConverter();
            _mSettings[EventFormat.Dto] = new JsonSerializerSettings();
            // TypeNameHandling.Objects writes a type name into every serialized object, so the Raw
            // payload carries the concrete event types.
            var rawSettings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Objects,
                Binder = new TypeNameAssemblyExcludingSerializationBinder()
            };
            _mSettings[EventFormat.Raw] = rawSettings;
        }

        public bool TryDispatchEvent(Guid clientId, CommandType commandType, CoreEvent e, EventFormat format, out CommandResponse webSocketClientResponse)
        {
            webSocketClientResponse = null;
            try
            {
                // An EventFormat with no registered entry makes the indexer throw; the catch turns
                // this into false with a null response.
                var designer = _mDesigners[format];
                var settings = _mSettings[format];

                // Matches the exact runtime type of RawEvent, so a subclass of a listed type is
                // rejected unless listed itself; this rejection is not logged.
                if (!designer.EventTypes().Contains(e.RawEvent.GetType()))
                    return false;

                EventDtoBase eventDto = designer.ConvertEvent(e);
                var successParams = new EventResponseParams { EventName = eventDto.EventName, Event = eventDto };
                webSocketClientResponse = _mSuccessful.CreateSuccessResponse(clientId, commandType, successParams, settings);
                return true;
            }
            catch (Exception ex)
            {
                AnalyticsLoggers.analyticsServerLog.Error(ex, "Error designing an answer (21C0AB3B-93BE-4287-B737-66EA0D80B5CF)");
            }

            return false;
        }
    }
}
