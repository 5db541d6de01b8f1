/*
 * Capability pairing an integer mode with a supported flag, both public fields set by the
 * constructor.
 */
namespace Gardalor.Common
{
    public class ChannelModeCapability : StreamCapability
    {
        public int mode;
        public bool isSupported;

        public ChannelModeCapability(int mode, bool isSupported)
        {
            this.mode = mode;
            this.isSupported = isSupported;
        }
    }
}
