/*
 * Presents a single SecChannel as an IDeviceIdentity. Each property reads a field of the wrapped
 * channel under an interface name, SetDevTypeId writes DevTypeId back, and ChannelCount is fixed
 * at one.
 */
using System;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving
{
    public class ChannelInfo : IDeviceIdentity
    {
        private readonly SecChannel channel;

        public SecChannel GetChannel() => channel;

        public ChannelInfo(SecChannel channel) => this.channel = channel;

        public Guid GroupId => GetChannel().Id;

        public bool IsLocked => GetChannel().IsConfigured;

        public Guid DevTypeId => GetChannel().DevTypeId;

        public void SetDevTypeId(Guid devTypeId) => GetChannel().DevTypeId = devTypeId;

        public bool IsEnabled => GetChannel().IsOnlyRegistratorChannel;

        public int ChannelCount() => 1;
    }
}
