using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ThreadContext
    {
        public static CurrentThreadInfo CurrentThreadInfo { get; set; } = new CurrentThreadInfo();
    }
}
