using System;
using Gardalor.RealTimeFrameProviding;

namespace AppEnvironment
{
    /// <summary>
    /// The server side a command runs against: live channels and their commands.
    /// </summary>
    public interface ExecutionContext : ICommand
    {
        void ExecuteChannelCommand(ChannelCommand channelCommand);

        RealTimeCameraChannel GetRealTimeCameraChannel(Guid id);
    }
}
