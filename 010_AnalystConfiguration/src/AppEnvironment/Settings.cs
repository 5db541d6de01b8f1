using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class Settings
    {
        public bool IsMonitoringDisabled { get; set; }
    }
}
