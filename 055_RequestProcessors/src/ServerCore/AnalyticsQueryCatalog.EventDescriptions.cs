using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using Localization;

namespace ServerCore
{
    public partial class AnalyticsQueryCatalog
    {
        private readonly Dictionary<Guid, EventDescription> _eventDescriptions = new Dictionary<Guid, EventDescription>();

        public static AnalyticsQueryCatalog GetInstance() => Instance;

        /// <summary>
        /// The event types the server knows, by type id: those its archive stores (014 ConfigHub: the archive's own and
        /// the plug-ins' saveable types the server registers there at start), named by their localized name.
        /// </summary>
        public Dictionary<Guid, EventDescription> EventDescriptions
        {
            get
            {
                var known = ArchiveCommon.ConfigHub.GetInstance().EventDescriptions;
                List<ArchiveCommon.ArchiveEventDescription> types;
                lock (known)
                    types = known.Values.ToList();
                lock (_eventDescriptions)
                {
                    foreach (var type in types.Where(t => !_eventDescriptions.ContainsKey(t.Id)))
                        _eventDescriptions[type.Id] = EventDescription.FromType(type.Id, GetEventName(type.EventType), type.EventType);
                    return _eventDescriptions;
                }
            }
        }

        public Dictionary<Guid, EventDescription> DescriptionMap => EventDescriptions;

        private static string GetEventName(Type eventType)
        {
            var name = (EventLocalizedName)Attribute.GetCustomAttribute(eventType, typeof(EventLocalizedName));
            return name == null ? eventType.Name : LocalizationStore.GetInstance().GetString(name.Value);
        }
    }
}
