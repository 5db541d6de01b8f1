/*
 * Runs channel commands against real-time camera channels that it looks up directly through
 * ChannelEventPublisher. It serves as an ExecutionContext of its own, and its Logger is the one
 * passed to the constructor.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using Gardalor.RealTimeFrameProviding;
using System;
using Gardalor.IpDevices;

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors;
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using Newtonsoft.Json;
    using AccessRules;
    using AppEnvironment;

    internal class ChannelCommandExecutor : ExecutionContext, ICommand, IAccessRule
    {
        private readonly Logger _logger;

        public Logger Logger => this._logger;

        public ChannelCommandExecutor(Logger logger)
        {
            this._logger = logger;
        }

        public void ExecuteChannelCommand(ChannelCommand channelCommand)
        {
            var channelId = channelCommand.ChannelId;
            var channel = GetRealTimeCameraChannel(channelId);
            // An unknown id comes back as null and is raised as an ExecuteException naming the id,
            // so a command for a missing channel fails loudly instead of doing nothing.
            if (channel == null)
                throw new ExecuteException($@"Channel not found with identifier: {channelId}");
            channel.ExecCommand(channelCommand, false);
        }

        /// <summary>
        /// Unlike the user-bound lookup in UserCommandProcessorBase, this one takes no AuthInfo, so
        /// it returns any channel the publisher can find.
        /// </summary>
        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid id)
        {
            return ChannelEventPublisher.FindChannel(id);
        }
    }
}
