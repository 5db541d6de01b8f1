/*
 * Abstract capability that adds a public stream type field for its subclasses.
 */
namespace Gardalor.Common
{
    public abstract class StreamTypeCapability : StreamCapability
    {
        public Gardalor.IpDevices.ChannelStreamTypes streamType;
    }
}
