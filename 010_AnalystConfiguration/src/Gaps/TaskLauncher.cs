using System;
using System.Collections.Generic;

namespace Gardalor.Util.TaskUtility
{
    [Serializable]

    public class TaskLauncher
    {
        // <gen>
        public static bool RunTaskSynchronously<T>(object async) { throw new NotImplementedException(); }
        public static void LaunchTask(object launchHeartbeatLoop, string arg1) { throw new NotImplementedException(); }
        public static void RunLongRunningTaskAsync(object arg0, string arg1) { throw new NotImplementedException(); }
        // </gen>
    }
}
