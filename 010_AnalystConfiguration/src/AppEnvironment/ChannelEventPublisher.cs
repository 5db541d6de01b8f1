using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ChannelEventPublisher
    {
        /// <summary>The live channels running on this server, by id; the server's channel core adds and removes them.</summary>
        private static readonly Dictionary<Guid, RealTimeCameraChannel> LiveChannels = new Dictionary<Guid, RealTimeCameraChannel>();

        public static void AddChannel(RealTimeCameraChannel channel) { lock (LiveChannels) LiveChannels[channel.ChannelId] = channel; }
        public static void RemoveChannel(Guid id) { lock (LiveChannels) LiveChannels.Remove(id); }

        /// <summary>The server's channel list (set when the server's container builds the channel factory).</summary>
        public static IRtChannelsProvider ChannelsProvider { get; set; }

        public static RealTimeCameraChannel FindChannel(Guid id)
        {
            lock (LiveChannels)
                if (LiveChannels.TryGetValue(id, out var channel))
                    return channel;
            return ChannelsProvider?.GetRealTimeCameraChannel(id);
        }
        /// <summary>True when the channel runs on this server (a live channel of it); else the request goes to its server.</summary>
        public static bool IsLocalChannel(Guid getChannelId) => FindChannel(getChannelId) != null;
        /// <summary>This server's id: the first server of its stored settings (029 SingleServerConfigReader), empty while there are none.</summary>
        public static Guid GetServerId()
        {
            var config = new Gardalor.ConfigProviding.SingleServerConfigReader().TryGetSingleServerConfig();
            var server = config?.Config?.Servers.Count > 0 ? config.Config.Servers[0] : null;
            return server?.Id ?? Guid.Empty;
        }
        /// <summary>The server's event subscribers (the event core, the info channels of clients): each published event reaches every one.</summary>
        public static event Action<CoreEvent> Published;

        public static void Publish(CoreEvent coreEvent) { Published?.Invoke(coreEvent); }
        public static MobilePushConfig GetMobilePushConfig() { throw new NotImplementedException(); }
        public static Guid GetCurrentAppGuid() { throw new NotImplementedException(); }
        /// <summary>A copy of the live channels of this server, by id.</summary>
        public static Dictionary<Guid, RealTimeCameraChannel> GetChannelInfo()
        {
            lock (LiveChannels)
                return new Dictionary<Guid, RealTimeCameraChannel>(LiveChannels);
        }
    }
}
