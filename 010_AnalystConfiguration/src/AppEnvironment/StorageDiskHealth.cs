using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class StorageDiskHealth
    {
        public static int DegradedDisksCount { get; set; }
    }
}
