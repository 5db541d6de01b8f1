extern alias a010;
extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Xunit;
using CoreEvent = Gardalor.RealTimeFrameProviding.CoreEvent;

namespace Tests.AnalystConfiguration
{
    public class FailoverTests
    {
        private class Store : IVideowallConfigStore
        {
            public CommonConfig Config;
            public void SaveCommonConfig(CommonConfig config) { Config = config; }
            public CommonConfig GetConfig() { return Config; }
            public CommonConfig GetCommonConfigCopy() { return Config; }
            public void SaveServerData(string username, byte[] data) { }
            public void SaveVideowallConfig(VideowallConfig videowallConfig) { }
            public VideowallConfig GetVideowallConfig() { return null; }
            public byte[] GetServerSnapshot(Guid serverId) { return null; }
        }

        private class Reader : ISingleServerConfigReader
        {
            public SingleServerConfig Config;
            public SingleServerConfig TryGetSingleServerConfig() { return Config; }
        }

        private class Reserving : IServerReserving
        {
            public readonly List<bool> Seen = new List<bool>();
            public bool IsReservedModeActived => false;
            public IEnumerable<SecChannel> AllReservedChannels => null;
            public IEnumerable<SecChannel> ChangedReservedChannels => null;
            public void UpdateServerUnavailableStatus(Guid serverId, bool isAvailable) { lock (Seen) Seen.Add(isAvailable); }
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>
        /// Job 9, failover, on the reserve server's side with the two servers' configs: its monitor asks the main server
        /// (fast reservation) over the request protocol each second whether it is up. While nothing answers at its
        /// address, the channel the reserve server backs up is taken over (once, with one ReservingStartedEvent); when
        /// the main server answers with its id (here the test's listener on its port, answering as 055's
        /// ServerIsAvailableRequestProcessor does behind the licence check), the channel is given back.
        /// </summary>
        [Fact]
        public void ChannelsOfAFailedServerMoveToItsReserveAndGoBackWhenItAnswers()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Guid reserve = Guid.NewGuid(), main = Guid.NewGuid();
            var config = new CommonConfig("hash");
            config.Servers.Add(new SecServer { Id = main, Name = "Main", UseFastReservation = true, ServerNetworkInfo = new Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = port } });
            var reserveServer = new SecServer { Id = reserve, Name = "Reserve", ServerNetworkInfo = new Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = 1 } };
            config.Servers.Add(reserveServer);
            var reserved = new SecChannel { Id = Guid.NewGuid(), Name = "Gate" };
            var other = new SecChannel { Id = Guid.NewGuid(), Name = "Yard" };
            config.ChannelsConfig.AddChannel(null, reserved);
            config.ChannelsConfig.AddChannel(null, other);
            config.ChannelsBindings[reserved.Id] = new ChannelBindings { ServerId = main, ReservedServerId = reserve };
            config.ChannelsBindings[other.Id] = new ChannelBindings { ServerId = main };
            var own = new CommonConfig("own");
            own.Servers.Add(reserveServer);

            // The server's channel core hears of channels taken over and given back through the notifier.
            var notifier = new ReplicationArchiveProvider(null, null, null, null, null, null);
            var taken = new List<Guid>();
            var givenBack = new List<Guid>();
            notifier.AddServerIdChanged(id => { lock (taken) taken.Add(id); });
            notifier.AddChannelRemoved(id => { lock (givenBack) givenBack.Add(id); });
            var published = new List<CoreEvent>();
            Action<CoreEvent> listen = e => { lock (published) published.Add(e); };
            ChannelEventPublisher.Published += listen;
            var reserving = new Reserving();
            var store = new Store { Config = config };
            var answering = true;
            Thread mainServer = null;
            try
            {
                var monitor = new ReservedServerMonitor(null, new Reader { Config = new SingleServerConfig { Config = own } },
                    new ReservationChannelSwitcher(notifier, new CoreEventPublisher()), store, reserving);
                monitor.StartServerListRefresh();

                // nothing answers at the main server's address
                WaitFor(() => { lock (taken) return taken.Count > 0; });
                Thread.Sleep(1500);   // more rounds: still taken over once
                lock (taken) Assert.Equal(new[] { reserved.Id }, taken);
                lock (published) Assert.Single(published, e => e.RawEvent is a010::Gardalor.RealTimeFrameProviding.ReservingStartedEvent);

                // the main server is back: it answers the availability request at its address
                var requests = new List<object>();
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                mainServer = new Thread(() =>
                {
                    while (answering)
                    {
                        try
                        {
                            using (var client = listener.AcceptTcpClient())
                            {
                                var stream = client.GetStream();
                                object request;
                                RequestFraming.TryReadObject(stream, out request);
                                lock (requests) requests.Add(request);
                                RequestFraming.WriteObject(stream, new rp055::ServerCore.ServerIsAvailableInfo { ServerId = main, IsActive = true });
                                RequestFraming.WriteEnd(stream);
                            }
                        }
                        catch (Exception) { if (!answering) return; }
                    }
                }) { IsBackground = true };
                mainServer.Start();
                WaitFor(() => { lock (givenBack) return givenBack.Count > 0; });
                lock (givenBack) Assert.Equal(new[] { reserved.Id }, givenBack);
                lock (published) Assert.Single(published, e => e.RawEvent is a010::Gardalor.RealTimeFrameProviding.ReservingStoppedEvent);
                lock (requests)
                    Assert.Equal("http://127.0.0.1:" + port, Assert.IsType<rp055::ServerCore.ServerIsAvailableRequest>(requests[0]).ServerUrl);
                lock (reserving.Seen)
                    Assert.True(reserving.Seen.Contains(false) && reserving.Seen.Last());   // down, then up

                // the monitor tracks nothing once no channel of another server is backed up here
                config.ChannelsBindings.Remove(reserved.Id);
                monitor.StartServerListRefresh();
                WaitFor(() => monitor.ServerIds.Count == 0);
            }
            finally
            {
                answering = false;
                listener.Stop();
                mainServer?.Join(5000);
                ChannelEventPublisher.Published -= listen;
            }
        }
    }
}
