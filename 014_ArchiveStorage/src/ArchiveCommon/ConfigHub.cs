using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// What the archive knows of an event type: its class, the database table name, how it is saved
    /// and how often it comes (which Firebird database it goes to).
    /// </summary>
    public class ArchiveEventDescription
    {
        public Guid Id { get; set; }
        public Type EventType { get; set; }
        public string DatabaseName { get; set; }
        public EventSaveMode SaveMode { get; set; }
        public EventGenerationFrequency Frequency { get; set; }
    }

    /// <summary>
    /// The archive's view of the server configuration: the event types it stores (the host registers
    /// its event types here) and the machine's memory.
    /// </summary>
    public class ConfigHub
    {
        private static readonly ConfigHub instance = new ConfigHub();

        private readonly SystemInfo systemInfo = new SystemInfo();

        private ConfigHub()
        {
            Register(typeof(UnifiedLogEvent), EventSaveMode.None, EventGenerationFrequency.Low, "UNIFIEDLOG");
            Register(typeof(FaceDetectedEvent), EventSaveMode.Special, EventGenerationFrequency.Middle);
            Register(typeof(MotionObjectEvent), EventSaveMode.Special, EventGenerationFrequency.MotionFragments);
            Register(typeof(OldArchiveLinksEvent), EventSaveMode.Special, EventGenerationFrequency.High);
            Register(typeof(OldArchiveFragmentsEvent), EventSaveMode.Special, EventGenerationFrequency.Low);
            Register(typeof(ArchiveWriteSpeedEvent), EventSaveMode.UnifiedLog, EventGenerationFrequency.Low);
            Register(typeof(DetectedProblemsWithFunctioningHddsEvent), EventSaveMode.UnifiedLog, EventGenerationFrequency.Low);
        }

        public static ConfigHub GetInstance() => instance;

        public Dictionary<Guid, ArchiveEventDescription> EventDescriptions { get; } = new Dictionary<Guid, ArchiveEventDescription>();

        /// <summary>Adds or replaces an event type; the table name defaults to the class name.</summary>
        public ArchiveEventDescription Register(Type eventType, EventSaveMode saveMode, EventGenerationFrequency frequency, string databaseName = null)
        {
            var description = new ArchiveEventDescription
            {
                Id = eventType.GUID,
                EventType = eventType,
                DatabaseName = databaseName ?? eventType.Name.ToUpperInvariant(),
                SaveMode = saveMode,
                Frequency = frequency
            };
            lock (EventDescriptions)
                EventDescriptions[description.Id] = description;
            return description;
        }

        /// <summary>
        /// Adds the event types the host hands (its plug-ins' event types) that declare how they are saved
        /// ([EventSaveable]: save mode, kept as the store it means (StoreOf), table, frequency); the archive's own registrations
        /// stay. A type without a fixed id ([Guid]) is left out: under Mono all such types have the id Guid.Empty. Returns how
        /// many were added.
        /// </summary>
        public int RegisterSaveable(IEnumerable<Type> eventTypes)
        {
            var added = 0;
            foreach (var eventType in eventTypes)
            {
                var saveable = (EventSaveable)Attribute.GetCustomAttribute(eventType, typeof(EventSaveable));
                if (saveable == null || eventType.GUID == Guid.Empty)
                    continue;
                lock (EventDescriptions)
                    if (EventDescriptions.ContainsKey(eventType.GUID))
                        continue;
                Register(eventType, StoreOf(saveable.SaveMode), saveable.GenerationFrequency, saveable.DatabaseUniqueName?.ToUpperInvariant());
                added++;
            }
            return added;
        }

        /// <summary>
        /// Where the archive keeps an event of a declared save mode. The archive has two stores: the event type's own
        /// table (special events, found by type: the plug-ins' reports read theirs there) and the unified log. The
        /// plug-ins' own modes all name their table ([EventSaveable]), so they go to the special events; "both" also
        /// to the unified log; the modes that say the event is not saved are not written.
        /// </summary>
        public static EventSaveMode StoreOf(EventSaveMode declared)
        {
            switch (declared)
            {
                case EventSaveMode.None:
                case EventSaveMode.DisabledAndCanNotBeChanged:
                    return EventSaveMode.None;
                case EventSaveMode.UnifiedLog:
                case EventSaveMode.SpecialAndUnifiedLog:
                    return declared;
                case EventSaveMode.Both:
                    return EventSaveMode.SpecialAndUnifiedLog;
                default:
                    return EventSaveMode.Special;
            }
        }

        public SystemInfo GetSystemInfo() => systemInfo;
    }

    /// <summary>The machine's memory, as the archive sizes its queues and caches by it.</summary>
    public class SystemInfo
    {
        /// <summary>Reads /proc/meminfo; where there is none, the managed heap limits stand in.</summary>
        public PerformanceInfo GetPerformanceInfo()
        {
            var info = new PerformanceInfo();
            if (File.Exists("/proc/meminfo"))
            {
                foreach (var line in File.ReadAllLines("/proc/meminfo"))
                {
                    var parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 2 || !long.TryParse(parts[1], out var kb))
                        continue;
                    if (parts[0] == "MemTotal")
                        info.PhysicalTotalBytes = kb * 1024;
                    else if (parts[0] == "MemAvailable")
                        info.PhysicalAvailableBytes = kb * 1024;
                }
            }
            else
            {
                info.PhysicalTotalBytes = Environment.WorkingSet;
                info.PhysicalAvailableBytes = Environment.WorkingSet;
            }
            return info;
        }
    }

    public class PerformanceInfo
    {
        public long PhysicalTotalBytes { get; set; }
        public long PhysicalAvailableBytes { get; set; }
    }
}
