using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ExternalEvent
    {
        // <gen>
        public string SystemName { get; set; }
        public object Information { get; set; }
        public object EventCode { get; set; }
        // </gen>
    }
}
