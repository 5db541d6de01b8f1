/*
 * Holds whether something is synced and when it last changed.
 */
using System;
namespace AnalystConfiguration
{
    public class SyncState
    {
        public bool IsSynced { get; set; }
        public DateTime LastChanged { get; set; }
    }
}
