/*
 * One parsed entry of a queue count event: zone number and count.
 */
using System;
using PluginContracts;

namespace QueueCounter.Common
{
    [Serializable]
    [DoNotObfuscate]
    public struct QueueZone
    {
        public int ZoneNumber;
        public int Count;
    }
}
