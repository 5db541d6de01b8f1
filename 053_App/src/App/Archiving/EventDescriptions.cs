using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using App.Archiving;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving
{
    /// <summary>What the client knows of an event type: its id (the type's GUID), name, event-tree path, sources and class.</summary>
    public class EventDescription
    {
        public Guid GUID { get; set; }
        public string GUIName { get; set; }
        public string[] SubClassNames { get; set; } = new string[0];
        public List<Guid> EventSourceIds { get; set; } = new List<Guid>();
        public Type EventType { get; set; }

        /// <summary>How the type declares it is saved ([EventSaveable]); None without the attribute.</summary>
        public Gardalor.RealTimeFrameProviding.EventSaveMode DeclaredSaveMode { get; set; }

        /// <summary>The description an event class carries in its attributes.</summary>
        public static EventDescription FromType(Type eventType)
        {
            var name = (EventLocalizedName)Attribute.GetCustomAttribute(eventType, typeof(EventLocalizedName));
            var path = (EventTreePath)Attribute.GetCustomAttribute(eventType, typeof(EventTreePath));
            var saveable = (EventSaveable)Attribute.GetCustomAttribute(eventType, typeof(EventSaveable));
            return new EventDescription
            {
                GUID = eventType.GUID,
                GUIName = name != null ? name.Value : eventType.Name,
                SubClassNames = path?.SubClassNames ?? new string[0],
                EventSourceIds = Attribute.GetCustomAttributes(eventType, typeof(EventSourceAttribute)).Cast<EventSourceAttribute>().Select(a => a.SourceId).ToList(),
                EventType = eventType,
                DeclaredSaveMode = saveable?.SaveMode ?? Gardalor.RealTimeFrameProviding.EventSaveMode.None
            };
        }
    }

    /// <summary>An event type as the archive search lists it.</summary>
    [Serializable]
    public class EventDescriptionInfo
    {
        public EventDescriptionInfo(Guid id, string name, string[] subClassNames, List<Guid> sourceIds)
        {
            Id = id;
            Name = name;
            SubClassNames = subClassNames;
            SourceIds = sourceIds;
        }

        public Guid Id { get; }
        public string Name { get; }
        public string[] SubClassNames { get; }
        public List<Guid> SourceIds { get; }
    }

    /// <summary>Where the client finds an event type in the archive: on demand (special events), always (the unified log), both, or not at all.</summary>
    public enum EventSaveMode
    {
        None = 0,
        Always = 1,
        OnDemand = 2,
        All = 3
    }

    /// <summary>The client's tracking of an event type.</summary>
    public class EventTracking
    {
        public EventSaveMode SaveMode { get; set; }
    }

    /// <summary>
    /// The archive store a type's declared save mode leads to, as the server's archive keeps it: the unified log
    /// (Always), the type's own table, found by the special-event search (OnDemand), both (All), or none.
    /// </summary>
    public static class EventTrackingHelper
    {
        public static EventTracking GetTracking(EventDescription description)
        {
            switch (description.DeclaredSaveMode)
            {
                case Gardalor.RealTimeFrameProviding.EventSaveMode.None:
                case Gardalor.RealTimeFrameProviding.EventSaveMode.DisabledAndCanNotBeChanged:
                    return new EventTracking { SaveMode = EventSaveMode.None };
                case Gardalor.RealTimeFrameProviding.EventSaveMode.UnifiedLog:
                    return new EventTracking { SaveMode = EventSaveMode.Always };
                case Gardalor.RealTimeFrameProviding.EventSaveMode.SpecialAndUnifiedLog:
                    return new EventTracking { SaveMode = EventSaveMode.All };
                default:
                    return new EventTracking { SaveMode = EventSaveMode.OnDemand };
            }
        }
    }
}

namespace AppServices
{
    /// <summary>
    /// The client application's context: the event types it knows (the event classes of the loaded assemblies
    /// with a fixed id ([Guid]): under Mono a type without one has the id Guid.Empty), by type GUID.
    /// </summary>
    public partial class ApplicationContext
    {
        private static readonly ApplicationContext instance = new ApplicationContext();

        private Dictionary<Guid, EventDescription> _eventDescriptions;

        public static ApplicationContext GetInstance() => instance;

        public Dictionary<Guid, EventDescription> EventDescriptions
        {
            get
            {
                lock (this)
                    return _eventDescriptions ?? (_eventDescriptions = LoadEventDescriptions(AppDomain.CurrentDomain.GetAssemblies()));
            }
        }

        /// <summary>Adds the event types the host hands (e.g. its plug-ins' events).</summary>
        public void RegisterEventTypes(IEnumerable<Type> eventTypes)
        {
            var descriptions = EventDescriptions;
            lock (this)
                foreach (var type in eventTypes.Where(IsEventType))
                    descriptions[type.GUID] = EventDescription.FromType(type);
        }

        private static Dictionary<Guid, EventDescription> LoadEventDescriptions(IEnumerable<Assembly> assemblies)
        {
            var result = new Dictionary<Guid, EventDescription>();
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { continue; }
                foreach (var type in types.Where(IsEventType))
                    result[type.GUID] = EventDescription.FromType(type);
            }
            return result;
        }

        private static bool IsEventType(Type type) =>
            type.IsClass && !type.IsAbstract && typeof(RawEvent).IsAssignableFrom(type) && Attribute.IsDefined(type, typeof(System.Runtime.InteropServices.GuidAttribute));
    }

    /// <summary>Whether the client's clock and a server's are synchronized (then the server is asked only for the event types the client's tree lacks).</summary>
    public interface IClock
    {
        bool IsSynchronized();

        bool IsServerSynchronized(string serverUrl);
    }

    /// <summary>Builds archive searches (one per call).</summary>
    public interface IChannelProcessorFactory
    {
        DeviceTypes.IArchiveSearch Create();
    }
}

namespace DeviceTypes
{
    /// <summary>The client's archive search: channels, event types, special events and the unified log of all servers.</summary>
    public interface IArchiveSearch
    {
        List<RawChannelInfo> GetChannels(Guid? analystId);

        List<EventDescriptionInfo> GetEventDescriptions(bool? saveModeFilter, bool onlyGui);

        Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(LabelsSearchSelector selector);

        FindSpecialEventsResult FindSpecialEvents(SpecialEventsSelector selector);

        FindSpecialEventsResult FindSpecialEventsOnAllServers(SpecialEventsSelector selector);
    }
}
