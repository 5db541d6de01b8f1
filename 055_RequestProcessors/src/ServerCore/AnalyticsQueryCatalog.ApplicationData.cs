using System;

namespace ServerCore
{
    public partial class AnalyticsQueryCatalog
    {
        /// <summary>The machine the server runs on (its processor count for the default settings).</summary>
        public static AnalyticsQueryCatalog GetApplicationData() => Instance;

        public int GetCpuCount() => Environment.ProcessorCount;
    }
}
