using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class SystemEditions
    {
        // <gen>
        public SystemEditions SystemEdition { get; set; }
        public static object Lite { get; set; }
        public static bool Basic { get; set; }
        // </gen>
    }
}
