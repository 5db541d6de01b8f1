namespace RequestProcessors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Gardalor.Events.Dto;
    using Gardalor.RealTimeFrameProviding;

    // The gateway's (036) archive events processor converts with it.
    /// <summary>
    /// Converts only event types that have a converter in the catalog, using that type's own
    /// converter.
    /// </summary>
    public class LiveEventDtoConverter : IEventConverter
    {
        private readonly Lazy<List<Type>> eventTypes = new Lazy<List<Type>>(LoadEventTypes);

        public IEnumerable<Type> EventTypes()
        {
            return this.eventTypes.Value;
        }

        public EventDtoBase ConvertEvent(CoreEvent coreEvent)
        {
            RawEvent rawEvent = coreEvent.RawEvent;
            Type eventType = rawEvent.GetType();

            // Matches the exact runtime type, so subclasses of a registered type are rejected.
            if (!this.EventTypes().Contains(eventType))
            {
                throw new UnsupportedEventException("No DTO converter for the event type " + eventType.FullName);
            }

            return ServerCore.AnalyticsQueryCatalog.Instance.EventConverters[eventType].Convert(rawEvent);
        }

        /// <summary>
        /// Copies the catalog keys once; types added to the catalog later are not picked up.
        /// </summary>
        private static List<Type> LoadEventTypes()
        {
            var types = new List<Type>();

            var tmpTypes = ServerCore.AnalyticsQueryCatalog.Instance.EventConverters.Keys;

            foreach (var type in tmpTypes)
            {
                types.Add(type);
            }

            return types;
        }
    }
}
