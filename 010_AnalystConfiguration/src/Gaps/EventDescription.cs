using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class EventDescription
    {
        // <gen>
        public EventFieldDescription FieldsDescription { get; set; }
        public object EventType { get; set; }
        public string GUIName { get; set; }
        public object SaveMode { get; set; }
        public Guid GUID { get; set; }
        // </gen>
    }
}
