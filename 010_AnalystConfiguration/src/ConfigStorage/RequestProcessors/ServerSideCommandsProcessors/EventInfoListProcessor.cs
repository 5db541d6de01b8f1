/*
 * Lists the real-time events that clients may see, each with its id, display name and availability
 * modes. It reads the event registry's RealTimeEvents map and skips entries that are missing,
 * null, hidden according to EventHelper, or without a display name. It derives the availability
 * modes from each event's save mode.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using Gardalor.RealTimeFrameProviding;
using System.Collections.Generic;
using System;
using AccessRules;

namespace ConfigStorage.RequestProcessors.ServerSideCommandsProcessors
{
    [Serializable]
    [ConfigStorageRequest]
    public class EventInfo
    {
        public Guid Id;
        public string GuiName;
        public List<Gardalor.HttpApi.HttpEventAvailabilityMode> AvailabilityModes;
    }
}

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using AppEnvironment;
    using EventUtilities;

    public class EventInfoListProcessor : ConfigCommandProcessorBase
    {
        public EventInfoListProcessor(ICommonConfigReader configReader) : base(configReader)
        {
        }

        protected override object ExecuteInternal(ExecutionContext context)
        {
            var events = AnalystRegistry.GetEventRegistry().RealTimeEvents;
            var result = new List<EventInfo>();
            foreach (var kvp in events)
            {
                EventDescription eventDescription;
                // The value is looked up again by key instead of being taken from the pair; if the
                // key is gone, the entry is skipped.
                if (!events.TryGetValue(kvp.Key, out eventDescription))
                    continue;
                if (eventDescription == null)
                    continue;
                if (!EventHelper.IsEventVisible(eventDescription.EventType))
                    continue;
                // Dropping entries with a null or empty GUIName guarantees that every returned
                // EventInfo has a non-empty GuiName.
                if (string.IsNullOrEmpty(eventDescription.GUIName))
                    continue;

                // EventHelper turns the event's save mode into the list of
                // HttpEventAvailabilityMode values stored on the result.
                List<HttpEventAvailabilityMode> availability = EventHelper.GetAvailabilityModes(eventDescription.SaveMode);

                var e = new EventInfo()
                {
                    Id = eventDescription.GUID,
                    GuiName = eventDescription.GUIName,
                    AvailabilityModes = availability
                };
                result.Add(e);
            }
            return result;


        }
    }
}
