/*
 * Raw frame that adds a channel index to the stream type and frame the base carries; the index is
 * set only in the constructor.
 */
using Gardalor.Frames;
using Gardalor.IpDevices;
using PluginContracts;

namespace Mp4Boxes
{
    public class ChannelRawFrame : ChannelFrameBase
    {
        private int channelIndex;
        public int GetChannelIndex() => channelIndex;

        private void SetChannelIndex(int index) => channelIndex = index;

        public ChannelRawFrame(int index, ChannelStreamTypes streamType, RawFrame frame) : base(streamType, frame)
        {
            SetChannelIndex(index);
        }
    }
}
