using System;
using System.Collections.Generic;
using System.IO;
using App.Client;
using aXDAXIdGllOaXcuGlAAu;
using Gardalor;
using Gardalor.Config;
using ServerCore;
using Xunit;

namespace Tests.VideoServer
{
    [Collection("ServerPaths")]
    public class ServerStateTests
    {
        private class Channels : IChannelsConfigReader
        {
            public List<Guid> Ids = new List<Guid>();
            public IEnumerable<SecChannel> SecChannels => new SecChannel[0];
            public ChannelFullConfig FindChannelConfig(Guid channelId) =>
                Ids.Contains(channelId) ? new ChannelFullConfig { ChDef = new SecChannel { Id = channelId } } : null;
        }

        private class Publisher : ServerConfigProvider, IServerStatePublisher
        {
            public ServerStates Published;
            public IServerStatePublisher GetStatePublisher() => this;
            public void PublishState(ServerStates state) => Published = state;
        }

        [Fact]
        public void ChangedStateIsSavedWhenDueAndLoadedBackWithoutChannelsTheConfigLost()
        {
            var dataDirectory = AppServices.ServerPaths.DataDirectory;
            AppServices.ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "045state" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(AppServices.ServerPaths.DataDirectory, "Config"));
            var kept = Guid.NewGuid();
            var gone = Guid.NewGuid();
            var channels = new Channels { Ids = { kept, gone } };
            var publisher = new Publisher();
            var manager = new ServerStateManager(channels, publisher);

            manager.SetServerState(ServerStates.Ok);
            manager.RunWithAccess(ServerStateAccess.Writing, () =>
            {
                manager.GetSavedState().GetChannelAnalyserState(kept).LastTourPosition = 7;
                manager.GetSavedState().GetChannelAnalyserState(gone).LastTourPosition = 2;
            });
            manager.SaveIfDue(60000);
            Assert.False(File.Exists(AppServices.ServerPaths.fQCiPcGiKX()));
            manager.SaveIfDue(0);

            channels.Ids.Remove(gone);
            var loaded = new ServerStateManager(channels, new Publisher());
            loaded.SetServerState(ServerStates.Ok);
            loaded.LoadState();

            Assert.Equal(ServerStates.Ok, publisher.Published);
            var states = loaded.GetSavedState().ChannelsStates;
            Assert.Single(states);
            Assert.Equal(kept, states[0].Item1);
            Assert.Equal(7, states[0].Item2.LastTourPosition);
            AppServices.ServerPaths.DataDirectory = dataDirectory;
        }
    }
}
