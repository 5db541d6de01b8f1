using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ThreadContext
    {
        // <gen>
        public static CurrentThreadInfo CurrentThreadInfo { get; set; }
        // </gen>
    }
}
