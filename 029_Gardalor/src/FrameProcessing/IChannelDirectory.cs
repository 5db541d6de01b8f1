using System;

namespace FrameProcessing
{
    public interface IChannelDirectory
    {
        object FindChannel(Guid channelId);
    }
}
