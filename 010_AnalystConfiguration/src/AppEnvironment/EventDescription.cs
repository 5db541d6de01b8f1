using System;
using System.Collections.Generic;
using System.Reflection;
using Gardalor.RealTimeFrameProviding;

namespace AppEnvironment
{
    /// <summary>
    /// What the server knows of an event type: its id, name, class, save mode and fields (by order number).
    /// </summary>
    [Serializable]
    public class EventDescription
    {
        public Guid GUID { get; set; }
        public string GUIName { get; set; }
        public Type EventType { get; set; }
        public EventSaveMode SaveMode { get; set; }
        public Dictionary<int, EventFieldDescription> FieldsDescription { get; set; } = new Dictionary<int, EventFieldDescription>();

        /// <summary>The description of an event class: its public instance fields, in declaration order.</summary>
        public static EventDescription FromType(Guid id, string name, Type eventType, EventSaveMode saveMode)
        {
            var description = new EventDescription { GUID = id, GUIName = name, EventType = eventType, SaveMode = saveMode };
            var n = 0;
            foreach (var field in eventType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                description.FieldsDescription[n++] = new EventFieldDescription { Name = field.Name, FieldInfo = field };
            return description;
        }
    }

    /// <summary>One field of an event type.</summary>
    [Serializable]
    public class EventFieldDescription
    {
        public string Name { get; set; }
        public FieldInfo FieldInfo { get; set; }

        /// <summary>The enum an int field holds, or null.</summary>
        public Type EnumDescription { get; set; }

        /// <summary>How the field is stored in the event database.</summary>
        public Gardalor.Archiving.ArchiveDbDataType Type { get; set; }
    }
}
