using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class GeneralProjectOptions
    {
        public bool IsMonitoringDisabled { get; set; }
    }
}
