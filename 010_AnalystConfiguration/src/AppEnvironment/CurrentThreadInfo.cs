using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CurrentThreadInfo
    {
        public System.Threading.Thread GetCurrentThread() { return System.Threading.Thread.CurrentThread; }
    }
}
