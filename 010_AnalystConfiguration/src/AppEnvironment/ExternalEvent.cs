using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ExternalEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public string SystemName { get; set; }
        public dynamic Information { get; set; }
        public dynamic EventCode { get; set; }
    }
}
