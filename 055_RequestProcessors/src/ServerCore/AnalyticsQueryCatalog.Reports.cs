using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ServerCore
{
    /// <summary>The analytics that make scheduled reports, by id, with their names (the server registers them from its plug-ins).</summary>
    public partial class AnalyticsQueryCatalog
    {
        private readonly ConcurrentDictionary<Guid, string> _reportAnalytics = new ConcurrentDictionary<Guid, string>();

        public static AnalyticsQueryCatalog GetReportAnalyticTypes() => Instance;

        public void RegisterReportAnalytic(Guid analyticId, string name) => _reportAnalytics[analyticId] = name;

        public IReadOnlyDictionary<Guid, string> ReportAnalytics => _reportAnalytics;
    }

    /// <summary>The names of the catalogue's report analytics.</summary>
    public static class AnalyticNameCatalog
    {
        public static Dictionary<Guid, string> GetAnalyticNames(AnalyticsQueryCatalog catalog) => catalog.ReportAnalytics.ToDictionary(a => a.Key, a => a.Value);
    }
}
