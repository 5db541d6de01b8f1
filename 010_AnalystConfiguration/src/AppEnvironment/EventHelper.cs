using Gardalor.HttpApi;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class EventHelper
    {
        public static bool IsEventVisible(dynamic eventType) { throw new NotImplementedException(); }
        public static List<HttpEventAvailabilityMode> GetAvailabilityModes(dynamic saveMode) { throw new NotImplementedException(); }
    }
}
