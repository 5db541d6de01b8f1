using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class AnalyticScheduledTasksSettingsCleaner
    {
        // The analytic scheduled tasks name channels of the config; 029's config model keeps no such
        // tasks (a channel's own ScheduledTask list names none), so a config has no task to clean.
        public static void RemoveMissingChannelsFromTasks(CommonConfig config) { }
        public static void RemoveTasksWithForbiddenChannels(CommonConfig commonConfig) { }
    }
}
