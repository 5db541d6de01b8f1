using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.Config;
using ConfigStorage.RequestProcessors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using AppEnvironment;

namespace  AnalystConfiguration
{
    public class SetDigitalOutputProcessor : UserCommandProcessorBase
    {
        public System.Guid ChannelId = System.Guid.Empty;
        public int OutputIndex;
        public int OutputValue;

        public SetDigitalOutputProcessor(ICommonConfigReader configReader, ChannelFactory channelFactory) : base(configReader, channelFactory)
        {
        }

        protected override object Execute(ExecutionContext context)
        {
            var channel = context.GetRealTimeCameraChannel(this.ChannelId);
            if (channel == null)
                throw new ExecuteException($@"Channel not found with identifier: {this.ChannelId}");

            var setDoCommand = new Gardalor.IpDevices.Commands.SetDigitalOutputCommand(this.OutputIndex, this.OutputValue);
            channel.ExecCommand(setDoCommand, true);

            return null;
        }
    }
}
