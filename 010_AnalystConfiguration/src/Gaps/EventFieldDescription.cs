using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class EventFieldDescription
    {
        // <gen>
        public Type FieldInfo { get; set; }
        // </gen>
    }
}
