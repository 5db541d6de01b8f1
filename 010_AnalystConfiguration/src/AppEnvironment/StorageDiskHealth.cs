using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class StorageDiskHealth
    {
        // <gen>
        public static int DegradedDisksCount { get; set; }
        // </gen>
    }
}
