using System.Linq;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class DisabledFeaturesInfoFactory
    {
        public static object CreateMultiserverInfo(IEnumerable<dynamic> serversDisabledFeatures) { return new { Servers = serversDisabledFeatures.ToList() }; }
    }
}
