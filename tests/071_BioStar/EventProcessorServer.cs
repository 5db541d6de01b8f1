using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using Tests.NetworkServer;
using Xunit;

namespace Tests.AccessControl
{
    /// <summary>The running-server tests of the access-control plug-ins run one after another (one instance number).</summary>
    [CollectionDefinition("AccessControlServer")]
    public class AccessControlServerCollection
    {
    }

    /// <summary>
    /// The built server (-instance 56) with access-control plug-ins in its Plugins folder and one channel that
    /// attaches their event processor: the processor's general settings in the common config, its channel
    /// settings in the channel.
    /// </summary>
    static class EventProcessorServer
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static RunningServer Start(string[] plugins, Guid processorId, object generalSettings, object channelSettings, out Guid channelId)
        {
            var channel = new SecChannel { Id = Guid.NewGuid(), Name = "Door camera" };
            channel.AttachedEventProcessors.Add(processorId);
            channel.EventProcessorsSettings[processorId] = SerializationHelper.Serialize(channelSettings);
            channelId = channel.Id;
            return new RunningServer(instance: 56, prepareApp: app =>
            {
                RunningServer.WithPlugins(plugins, channel)(app);
                var file = Path.Combine(app, "Config", "SingleServerConfig.xml");
                var config = new SingleServerConfigReader(file).TryGetSingleServerConfig();
                config.Config.PluginSettings[processorId] = SerializationHelper.Serialize(generalSettings);
                SingleServerConfigReader.Save(config, file);
            });
        }
    }
}
