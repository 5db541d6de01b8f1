using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class Settings
    {
        // <gen>
        public bool IsMonitoringDisabled { get; set; }
        // </gen>
    }
}
