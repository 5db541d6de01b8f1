/*
 * Holds an immutable snapshot of one alarm zone row: a name, a color, integer flags and external
 * identifiers. Replication code reaches it through the Entity key and timestamp overrides.
 */
using System;
using Replication;

namespace PlateDatabase
{
    internal class AlarmZoneRecord : Entity
    {
        private readonly EntityKey _key;
        private readonly DateTime _timestamp;
        /// <summary>
        /// Returns the same key as GetKey.
        /// </summary>
        public EntityKey Entity3() => _key;
        public override EntityKey GetKey() => _key;
        public override DateTime Timestamp() => _timestamp;
        public string Name { get; }
        public int Color { get; }
        /// <summary>
        /// IsAlarm and IsBarrier stay as int rather than bool and are passed through unchanged.
        /// </summary>
        public int IsAlarm { get; }
        public int IsBarrier { get; }
        public string ExternalId { get; }
        public string ExternalSysId { get; }
        /// <summary>
        /// UpdatedAt is separate from the value Timestamp() returns, and the constructor sets the
        /// two independently.
        /// </summary>
        public DateTime UpdatedAt { get; }

        public AlarmZoneRecord(EntityKey key, 
            DateTime timestamp,
            string name,
            int color,
            int isAlarm,
            int isBarrier,
            string externalId,
            string externalSysId,
            DateTime updatedAt)
        {
            _key = key;
            _timestamp = timestamp;
            Name = name;
            Color = color;
            IsAlarm = isAlarm;
            IsBarrier = isBarrier;
            ExternalId = externalId;
            ExternalSysId = externalSysId;
            UpdatedAt = updatedAt;
        }
    }
}
