using System;
using System.Collections.Generic;
using System.Reflection;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// What the server knows of an event type, as the HTTP event writers read it: its id, its name for people, its class
    /// and its fields by order number (010 AppEnvironment.EventDescription is the configurator's copy of the same shape).
    /// </summary>
    public class EventDescription
    {
        public Guid GUID { get; set; }
        public string GUIName { get; set; }
        public Type EventType { get; set; }
        public Dictionary<int, EventFieldDescription> FieldsDescription { get; set; } = new Dictionary<int, EventFieldDescription>();

        /// <summary>The description of an event class: its public instance fields in declaration order.</summary>
        public static EventDescription FromType(Guid id, string name, Type eventType)
        {
            var description = new EventDescription { GUID = id, GUIName = name, EventType = eventType };
            var n = 0;
            foreach (var field in eventType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                description.FieldsDescription[n++] = new EventFieldDescription { Name = field.Name, FieldInfo = field };
            return description;
        }
    }

    /// <summary>One field of an event type.</summary>
    public class EventFieldDescription
    {
        public string Name { get; set; }
        public FieldInfo FieldInfo { get; set; }
    }
}
