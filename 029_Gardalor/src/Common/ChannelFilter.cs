/*
 * Plain mutable holder for a channel filter's id, name, address list and member ids. The arrays
 * and lists are stored by reference.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Common
{
    public class ChannelFilter
    {
        public Guid Id;
        public string Name;
        public string[] Addresses;
        public System.Collections.Generic.List<Guid> MemberIds;

        public ChannelFilter(Guid id, string name, string[] addresses,
            System.Collections.Generic.List<Guid> memberIds)
        {
            Id = id;
            Name = name;
            Addresses = addresses;
            MemberIds = memberIds;
        }
    }
}
