using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class StorageStatus
    {
        // <gen>
        public bool IsActive { get; set; }
        public static bool NonActive { get; set; }
        public static string ActiveInCorrectStorageUrl { get; set; }
        public static bool Active { get; set; }
        // </gen>
    }
}
