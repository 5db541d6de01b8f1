using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class AnalyticScheduledTasksSettingsCleaner
    {
        // <gen>
        public static void RemoveMissingChannelsFromTasks(CommonConfig config) { throw new NotImplementedException(); }
        public static void RemoveTasksWithForbiddenChannels(CommonConfig commonConfig) { throw new NotImplementedException(); }
        // </gen>
    }
}
