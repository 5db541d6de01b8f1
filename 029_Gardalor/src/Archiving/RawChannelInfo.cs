/*
 * Serializable record of one channel's id, name and address string, fixed at construction.
 */
using System;
using Gardalor.Common;

namespace Gardalor.Archiving
{
    [Serializable]
    [SerializationMarker]
    public class RawChannelInfo
    {
        public readonly Guid Id;

        public readonly string Name;

        public readonly string Ip;

        public RawChannelInfo(Guid id, string name, string ip)
        {
            Id = id;
            Name = name;
            Ip = ip;
        }
    }
}
