using System;
using G4EFVDJVMq4VsLsUOiIq;

namespace QueueCounter.Common
{
    /// <summary>
    /// One parsed "zone:count" entry of QueueCountEvent.
    /// </summary>
    [Serializable]
    [DoNotObfuscate]
    public struct QueueZone
    {
        public int ZoneNumber;
        public int Count;
    }
}
