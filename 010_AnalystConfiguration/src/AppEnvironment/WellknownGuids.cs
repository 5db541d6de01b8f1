using System;

namespace AppEnvironment
{
    /// <summary>Ids with a fixed meaning.</summary>
    public static class WellknownGuids
    {
        /// <summary>The analytics server id meaning "this server runs its own analytics".</summary>
        public static readonly Guid LocalAnalyticsServerId = new Guid("00000000-0000-0000-0000-000000000001");
    }
}
