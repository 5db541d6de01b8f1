using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using Gardalor.RealTimeFrameProviding;

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors;
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
    using Gardalor;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using System;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using AccessRules;
    using AppEnvironment;

    public abstract class UserCommandProcessorBase : ConfigCommandProcessorBase, ExecutionContext, ICommand, IAccessRule
    {
        /// <summary>The caller the command runs for (the authenticated user the command endpoint gave it).</summary>
        public User user => Initiator;

        private readonly ChannelFactory m_rtProvider;

        private ExecutionContext commandPerformerRealTimeContext;

        Logger ICommand.Logger =>
            ((ICommand) this.commandPerformerRealTimeContext).Logger;

        protected UserCommandProcessorBase(ICommonConfigReader configReader, ChannelFactory rtProvider) : base(configReader)
        {
            m_rtProvider = rtProvider;
        }

        protected sealed override object ExecuteInternal(ExecutionContext context)
        {
            this.commandPerformerRealTimeContext = context;
            return Execute(this);
        }

        protected abstract object Execute(ExecutionContext context);

        private RealTimeCameraChannel GetRealTimeCameraChannelInternal(Guid id)
        {
            AuthInfo authInfo = this.user.GetAuthInfo();
            return this.m_rtProvider.GetRealTimeCameraChannel(id, authInfo);
        }

        void ExecutionContext.ExecuteChannelCommand(ChannelCommand channelCommand)
        {
            var channelId = channelCommand.ChannelId;
            var channel = GetRealTimeCameraChannelInternal(channelId);
            if (channel == null)
                throw new ExecuteException($@"Channel not found with identifier: {channelId}");
            channel.ExecCommand(channelCommand, false);
        }

        RealTimeCameraChannel ExecutionContext.GetRealTimeCameraChannel(System.Guid id)
        {
            return this.GetRealTimeCameraChannelInternal(id);
        }
    }
}
