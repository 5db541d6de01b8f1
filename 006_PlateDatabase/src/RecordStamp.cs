/*
 * A minimal Entity that carries only a key and a timestamp, both fixed at construction and never
 * changed.
 */
using System;
using Replication;

namespace PlateDatabase
{
    internal class RecordStamp : Entity
    {
        private readonly EntityKey _key;
        private readonly DateTime _timestamp;

        public RecordStamp(EntityKey key, DateTime timestamp)
        {
            _key = key;
            _timestamp = timestamp;
        }

        /// <summary>
        /// Entity4 returns the same key as GetKey.
        /// </summary>
        public EntityKey Entity4 => _key;

        public override EntityKey GetKey() => _key;

        public override DateTime Timestamp() => _timestamp;
    }
}
