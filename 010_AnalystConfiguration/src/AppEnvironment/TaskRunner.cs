using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class TaskRunner
    {
        public static void NotifyCompleted(System.Threading.Thread thread) { }
    }
}
