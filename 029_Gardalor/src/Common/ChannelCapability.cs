/*
 * Channel-count capability whose constructor turns an integer flag into a bool, where any nonzero
 * value means enabled.
 */
namespace Gardalor.Common
{
    public class ChannelCapability : StreamCapability
    {
        public int channelCount;
        public bool isEnabled;

        public ChannelCapability(int channelCount, int enabledFlag)
        {
            this.channelCount = channelCount;
            isEnabled = enabledFlag != 0;
        }
    }
}
