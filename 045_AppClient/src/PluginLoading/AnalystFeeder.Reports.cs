using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.ScheduledReports;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// An analyst session that shows its running analyst object (the scheduled reports take the report
    /// generators among them).
    /// </summary>
    public interface IAnalystInstance
    {
        object Analyst { get; }
    }

    /// <summary>
    /// The server's scheduled reports: 055's ScheduledReportRunner over the config's report tasks and the
    /// running analysts that make reports (each named after its plug-in).
    /// </summary>
    public partial class AnalystFeeder
    {
        private RequestProcessors.ScheduledReportRunner _reports;

        /// <summary>The running analysts of each channel, as the request layer's analytics sessions.</summary>
        public List<ServerCore.AnalyticsSession> GetAnalyticsSessions()
        {
            lock (_byChannel)
                return _byChannel.Select(c => new ServerCore.AnalyticsSession(c.Key, c.Value.OfType<IAnalystInstance>().Select(s => s.Analyst),
                    (plugin, command) => TrySendCommand(c.Key, plugin, command, out var answer) ? answer : null)).ToList();
        }

        /// <summary>Starts the report runner at the first call, and (again) schedules the config's report tasks on the running analysts.</summary>
        public void ReloadScheduledReports(ICommonConfigReader config, Guid serverId)
        {
            foreach (var plugin in _registry.Plugins.Values)
                foreach (var type in plugin.AnalystTypes.Where(t => typeof(IScheduledReportGenerator).IsAssignableFrom(t)))
                    ServerCore.AnalyticsQueryCatalog.GetReportAnalyticTypes().RegisterReportAnalytic(type.GUID, plugin.Name);
            if (_reports == null)
                _reports = new RequestProcessors.ScheduledReportRunner(config, new ServerCore.EngineContext(), serverId);
            _reports.ReloadSchedule(new ServerCore.AnalyticsSessionProvider(GetAnalyticsSessions));
        }
    }
}
