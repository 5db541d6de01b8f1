using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class GeneralProjectOptions
    {
        // <gen>
        public bool IsMonitoringDisabled { get; set; }
        // </gen>
    }
}
