using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CurrentThreadInfo
    {
        // <gen>
        public System.Threading.Thread GetCurrentThread() { return System.Threading.Thread.CurrentThread; }
        // </gen>
    }
}
