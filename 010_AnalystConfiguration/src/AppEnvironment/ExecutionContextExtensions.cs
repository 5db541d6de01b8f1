using Gardalor.RealTimeFrameProviding;

namespace AppEnvironment
{
    public static class ExecutionContextExtensions
    {
        /// <summary>
        /// The form the archive commands call; runs the channel command through the context.
        /// </summary>
        public static void fum56sbo0TU(this ExecutionContext context, ChannelCommand channelCommand)
        {
            context.ExecuteChannelCommand(channelCommand);
        }
    }
}
