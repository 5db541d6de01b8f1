/*
 * Notification that tags a payload with its channel index; the index is set once, in the
 * constructor, through a private setter.
 */
using Gardalor.IpDevices;
using PluginContracts;

namespace Mp4Boxes
{
    public class ChannelMessage : MessageBase
    {
        private int channelIndex;
        public int GetChannelIndex() => channelIndex;

        private void SetChannelIndex(int index) => channelIndex = index;

        public ChannelMessage(int index, IPayload payload) : base(payload)
        {
            SetChannelIndex(index);
        }
    }
}
