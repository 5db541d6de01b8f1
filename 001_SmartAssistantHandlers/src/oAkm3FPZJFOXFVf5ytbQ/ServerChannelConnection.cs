extern alias app053;
using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using InfoChannel = app053::App.Archiving.InfoChannel;
using NewChannelEventEventHandler = app053::Gardalor.RealTimeFrameProviding.NewChannelEventEventHandler;

namespace oAkm3FPZJFOXFVf5ytbQ
{
    /// <summary>
    /// A server's event channel as the relay names it: 053's client info channel (App.Archiving.InfoChannel),
    /// one per server of the config; the static members are InfoChannel's, the instance members those of
    /// the channel's info channel.
    /// </summary>
    public class ServerChannelConnection
    {
        private readonly InfoChannel _channel;

        private ServerChannelConnection(InfoChannel channel)
        {
            _channel = channel;
        }

        /// <summary>InfoChannel.ConfigureServer: the server at ip:port is asked who it is, and the config's entry of it gets that address.</summary>
        public static void ConfigureServer(string ip, int port, NetworkProtocol protocol, CommonConfig config) =>
            InfoChannel.ConfigureServer(ip, port, protocol, config);

        /// <summary>InfoChannel.CreateInstances: one info channel per server of the config, as the user.</summary>
        public static void CreateInstances(CommonConfig config, AuthInfo authInfo) => InfoChannel.CreateInstances(config, authInfo);

        /// <summary>InfoChannel.GetInstanceByChannel: the info channel of the channel's server (null when none).</summary>
        public static ServerChannelConnection GetInstanceByChannel(Guid channelId)
        {
            var channel = InfoChannel.GetInstanceByChannel(channelId);
            return channel == null ? null : new ServerChannelConnection(channel);
        }

        /// <summary>Adds a handler of the channel events.</summary>
        public void AddChannelEventHandler(NewChannelEventEventHandler handler) => _channel.ChannelEvent += handler;

        /// <summary>Removes a handler of the channel events.</summary>
        public void RemoveChannelEventHandler(NewChannelEventEventHandler handler) => _channel.ChannelEvent -= handler;

        /// <summary>InfoChannel.AddSubscription (starts the channel).</summary>
        public void AddSubscription(ChannelEventSubscription subscription) => _channel.AddSubscription(subscription);

        /// <summary>InfoChannel.RemoveSubscription.</summary>
        public void RemoveSubscription(ChannelEventSubscription subscription) => _channel.RemoveSubscription(subscription);

        /// <summary>InfoChannel.ScheduleSwitchOff.</summary>
        public void ScheduleSwitchOff(bool forceStop) => _channel.ScheduleSwitchOff(forceStop);

        public override bool Equals(object obj) => obj is ServerChannelConnection other && other._channel == _channel;

        public override int GetHashCode() => _channel.GetHashCode();
    }
}

namespace Common.Arm.Managers
{
    // Imported by the relay; nothing of it is used.
}
