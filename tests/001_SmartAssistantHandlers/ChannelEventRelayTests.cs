extern alias sa001;
extern alias rp055;
extern alias app053;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Events;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using sa001::SmartAssistantHandlers;
using Xunit;

namespace Tests.SmartAssistantHandlers
{
    /// <summary>
    /// The module's channel event relay (the source of the person notifications): it reaches its own server
    /// through 053's info channel; here a loopback server answers as the server's info and info-channel
    /// processors do behind the licence check.
    /// </summary>
    [Collection("053 client session")]
    public class ChannelEventRelayTests
    {
        private class ServerSide : ISingleServerConfigReader, ServerCore.IServerIdentity
        {
            public int Port;
            public SingleServerConfig TryGetSingleServerConfig() => null;
            public Guid TryGetServerId() => Guid.Empty;
            public ServerCore.PortPair GetPortSettings() => new ServerCore.PortPair(Port, 0);
        }

        private class Session : IBotSession
        {
            public CommonConfig Config;
            public event Action Disconnected { add { } remove { } }
            public CommonConfig GetConfig() => Config;
            public Guid GetSessionId() => Guid.Empty;
            public void Refresh() { }
        }

        [Fact]
        public void Relay_SubscribesTheFaceChannelsOfItsServerAndForwardsTheirEvents()
        {
            Guid serverId = Guid.NewGuid(), faceCamera = Guid.NewGuid(), plainCamera = Guid.NewGuid();
            var config = new CommonConfig("hash") { SuperUser = "root", SuperPass = "rootpass" };
            config.Servers.Add(new SecServer { Id = serverId, Name = "srv", Ip = "10.0.0.5", Port = 1 });
            var face = new SecChannel { Id = faceCamera, Name = "Gate", UseAnalysts = true };
            face.AttachedAnalysts.Add(new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"));
            config.ChannelsConfig.AddChannel(null, face);
            config.ChannelsConfig.AddChannel(null, new SecChannel { Id = plainCamera, Name = "Yard" });
            config.ChannelsBindings[faceCamera] = new ChannelBindings { ServerId = serverId };
            config.ChannelsBindings[plainCamera] = new ChannelBindings { ServerId = serverId };

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var requests = new BlockingCollection<object>();
            var initiator = new SystemInitiator(SystemInitiatorTypes.None);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        object request;
                        RequestFraming.TryReadObject(client.GetStream(), out request);
                        requests.Add(request);
                        if (request is InfoChannelRequest)
                        {
                            RequestFraming.WriteObject(client.GetStream(), CoreEvent.CreateChannelEvent(faceCamera, new PluginNotificationEvent(Guid.NewGuid(), "face", false), initiator));
                            continue;
                        }
                        if (request is rp055::ServerCore.ServerInfoRequest)
                            RequestFraming.WriteObject(client.GetStream(), new rp055::ServerCore.ServerInfoEx { ServerId = serverId });
                        RequestFraming.WriteEnd(client.GetStream());
                        client.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();

            var relay = new ChannelEventRelay(new ServerSide { Port = port }, new Session { Config = config });
            var forwarded = new BlockingCollection<CoreEvent>();
            relay.CoreEventRaised += forwarded.Add;
            try
            {
                relay.Start();
                // The server's config entry takes the address the relay reached it at.
                Assert.Equal("127.0.0.1", config.GetServer(serverId).Ip);
                Assert.Equal(port, config.GetServer(serverId).Port);

                CoreEvent e;
                Assert.True(forwarded.TryTake(out e, 10000));
                Assert.Equal(faceCamera, e.ChannelId);
                var stream = requests.OfType<InfoChannelRequest>().First();
                Assert.Equal("root", stream.AuthInfo.UserName);
                SubscribeEventsRequest subscription = null;
                for (var deadline = DateTime.UtcNow.AddSeconds(10); subscription == null && DateTime.UtcNow < deadline; Thread.Sleep(50))
                    subscription = requests.OfType<SubscribeEventsRequest>().FirstOrDefault();
                var only = Assert.Single(subscription.ChannelEventSubscriptions);
                Assert.Equal(faceCamera, only.ChannelId);
                Assert.Equal(ChannelEventTypes.AnyEvents, only.ChannelEventTypes);
            }
            finally
            {
                relay.Stop();
                app053::App.Archiving.InfoChannel.ScheduleSwitchOffAll();
                listener.Stop();
            }
        }
    }
}
