extern alias app053;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using app053::App.Archiving;
using app053::AppServices;
using app053::Gardalor.GUI.ArchiveEpisodes;
using app053::Gardalor.ServerWeb.Interfaces.Auth;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Xunit;
using ChangingArgs = app053::Gardalor.Config.CommonConfigChangingEventArgs;
using NotLoaded = app053::Gardalor.Config.CommonConfigNotFoundException;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// The operator client's service layer (053): the shared config it keeps, and the archive
    /// episodes it asks its working server for (a loopback HTTP server answers the episode routes
    /// in the form the video server forwards them from the archive service).
    /// </summary>
    [Collection("053 client session")]
    public class ClientServiceLayerTests
    {
        private static CommonConfig Config(int port, params Guid[] channels)
        {
            var config = new CommonConfig { Id = Guid.NewGuid() };
            config.Users.Add(new User { Name = "operator" });
            var server = new SecServer { Id = Guid.NewGuid(), Name = "Main" };
            server.Ip = "127.0.0.1";
            server.Port = port;
            config.Servers.Add(server);
            foreach (Guid id in channels)
                config.ChannelsConfig.AddChannel(null, new SecChannel { Id = id, Name = "Cam " + id.ToString().Substring(0, 4) });
            return config;
        }

        private class ConfigHolder : ICloudConfigClient
        {
            public CommonConfig Next;
            public ConfigHolderResult GetCommonConfigFromLocalHolder(ConfigRequestContext context) => new ConfigHolderResult(false, Next);
        }

        [Fact]
        public void CommonConfig_GetSet_AndServerChanges()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            var holder = new ConfigHolder();
            var manager = new CommonConfigManager(holder, null);
            var changing = new List<ChangingArgs>();
            int changed = 0, critical = 0;
            manager.CommonConfigChanging += e => changing.Add(e);
            manager.ConfigOnServerChanged += () => changed++;
            manager.ConfigOnServerChangedCritical += () => critical++;

            Assert.Throws<NotLoaded>(() => manager.GetCommonConfig());
            var first = Config(1, a);
            manager.SetCommonConfig(first);
            Assert.Same(first, manager.GetCommonConfig());
            Assert.Null(changing.Single().OldConfig);
            Assert.Equal(0, changed);

            // A handler vetoes the next change: the old config stays.
            manager.CommonConfigChanging += e => e.CancelChange = e.NewConfig.Name == "vetoed";
            manager.SetCommonConfig(new CommonConfig { Name = "vetoed" });
            Assert.Same(first, manager.GetCommonConfig());

            // Replacing it reloads from the server's holder: same channels -> plain change event.
            holder.Next = Config(1, a);
            manager.SetCommonConfig(Config(1, a));
            Assert.Same(holder.Next, manager.GetCommonConfig());
            Assert.Equal(1, changed);
            Assert.Equal(0, critical);

            // The server's config has another channel set -> the client must restart (critical),
            // the new config is kept.
            holder.Next = Config(1, a, b);
            manager.OnConfigChanged();
            Assert.Same(holder.Next, manager.GetCommonConfig());
            Assert.Equal(2, manager.GetCommonConfig().ChannelsConfig.SecChannelsCount);
            Assert.Equal(1, critical);
            Assert.Equal(2, changed);

            // A critical change told by the server latches: later ones (and plain changes) are
            // dropped until ResetChangedConfigState.
            manager.OnConfigChangedCritical();
            manager.OnConfigChangedCritical();
            manager.OnConfigChanged();
            Assert.Equal(2, critical);
            Assert.Equal(2, changed);
            manager.ResetChangedConfigState();
            manager.OnConfigChangedCritical();
            Assert.Equal(3, critical);
        }

        [Fact]
        public async Task ArchiveEpisodes_SearchGetGraphqlDeleteOverHttp()
        {
            var camera = Guid.NewGuid();
            using (var server = new EpisodeServer())
            {
                var manager = new CommonConfigManager(null, null);
                manager.SetCommonConfig(Config(server.Port));
                AppSession.Start(new ClientSession("http://127.0.0.1:" + server.Port, AuthInfo.CreateFromStrings("operator", "pw")));
                var loader = new ArchiveEpisodeLoader(manager, new ArchiveServices());

                var found = await loader.GetArchiveEpisodesFromServerAsync(new ArchiveEpisodeLoadParameters { CameraIds = new List<Guid> { camera }, Limit = 10 });
                var episode = Assert.Single(found);
                Assert.Equal(7, episode.Id);
                Assert.Equal(FragmentStatus.Uploaded, episode.Status);
                Assert.Contains(camera.ToString(), server.Bodies["POST /episodes/search"]);
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("operator:pw")), server.Authorization);

                Assert.Equal("lobby", (await loader.GetArchiveEpisodeFromServerAsync(7)).Comment);
                Assert.Equal(0, (await loader.GetArchiveEpisodeFromServerAsync(8)).Id);   // 404: no episode

                var byQuery = await loader.GetArchiveEpisodesFromServerAsync("{ episodes { id comment } }");
                Assert.Equal(new long[] { 7, 9 }, byQuery.Select(e => e.Id));
                Assert.Equal("application/graphql", server.ContentTypes["POST /archive-service-graphql"]);

                await loader.DeleteArchiveEpisodesFromServerAsync(new ArchiveEpisodesDeletedParameters { Ids = new List<long> { 7, 9 } });
                Assert.Equal("{\"Ids\":[7,9]}", server.Bodies["DELETE /episodes"]);
                await loader.AddEpisodesToQueueAsync(new ArchiveEpisodesRetryUploadRequestDto { Ids = new List<long> { 9 } });
                Assert.Equal("{\"Ids\":[9]}", server.Bodies["PUT /episodes/retry-upload"]);
                Assert.True((await loader.GetStorageStatusFromServerAsync()).IsLowFreeStorageSpace);

                // The episode as archive intervals and fragments (episode 7 of the server).
                var provider = new ArchiveEpisodeIntervalsProvider(7, manager, new ArchiveServices());
                var interval = Assert.Single(await provider.GetArchiveIntervalsAsync(new List<Guid> { camera }, DateTime.MinValue, DateTime.MaxValue));
                Assert.Equal(new DateTime(2026, 1, 2, 10, 0, 0, DateTimeKind.Utc), interval.StartArchiveDateTime.ToUniversalTime());
                var fragment = Assert.Single(provider.GetOriginalFragments(camera, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow, 0, null));
                Assert.Equal(camera, fragment.begLink.Srcid);

                // A failing server gives empty answers, never an exception.
                server.Fail = true;
                Assert.Empty(await loader.GetArchiveEpisodesFromServerAsync(new ArchiveEpisodeLoadParameters()));
                Assert.Empty(await provider.GetArchiveIntervalsAsync(new List<Guid>(), DateTime.MinValue, DateTime.MaxValue));
                Assert.False((await loader.GetStorageStatusFromServerAsync()).IsLowFreeStorageSpace);
            }
        }

        private class IntervalsSource : IRemoteArchiveIntervalsReceiver
        {
            public readonly List<string> Asked = new List<string>();
            public List<ArchiveDateTimeInterval> Answer = new List<ArchiveDateTimeInterval>();

            public Task<List<ArchiveDateTimeInterval>> GetIntervalsAsync(List<Guid> sourceIds, DateTime from, DateTime to)
            {
                Asked.Add(sourceIds.Count + ":" + from.Day + "-" + to.Day);
                return Task.FromResult(Answer);
            }
        }

        [Fact]
        public async Task ArchiveIntervals_AskedOncePerRange_MergedByDay()
        {
            Guid cam = Guid.NewGuid(), other = Guid.NewGuid();
            var source = new IntervalsSource();
            DateTime D(int day, int hour) => new DateTime(2026, 3, day, hour, 0, 0);
            source.Answer = new List<ArchiveDateTimeInterval>
            {
                new ArchiveDateTimeInterval(D(1, 10), D(1, 12), cam), new ArchiveDateTimeInterval(D(1, 18), D(2, 3), cam),
                new ArchiveDateTimeInterval(D(4, 8), D(4, 9), cam), new ArchiveDateTimeInterval(D(2, 8), D(2, 9), other),
            };
            var provider = new RemoteArchiveIntervalsProvider(source, new NoFeatures());

            var days = await provider.GetArchiveIntervalsAsync(new List<Guid> { cam, other }, D(1, 0), D(5, 0));
            // Whole days: day 1 to day 2 and day 4 for the camera, day 2 for the other channel.
            Assert.Equal(new[] { "1-2 " + cam, "2-2 " + other, "4-4 " + cam },
                days.Select(i => i.StartArchiveDateTime.Day + "-" + i.EndArchiveDateTime.Day + " " + i.ChannelId));

            // The same days again come from the cache; a wider range or a new channel asks the servers.
            source.Answer = new List<ArchiveDateTimeInterval>();
            Assert.Equal(1, Assert.Single(await provider.GetArchiveIntervalsAsync(new List<Guid> { cam }, D(2, 0), D(3, 0))).StartArchiveDateTime.Day);
            // A new day between two cached ones joins them.
            source.Answer = new List<ArchiveDateTimeInterval> { new ArchiveDateTimeInterval(D(3, 1), D(3, 2), cam) };
            Assert.Equal(4, Assert.Single(await provider.GetArchiveIntervalsAsync(new List<Guid> { cam }, D(1, 0), D(9, 0))).EndArchiveDateTime.Day);
            await provider.GetArchiveIntervalsAsync(new List<Guid> { Guid.NewGuid(), cam }, D(2, 0), D(3, 0));
            Assert.Equal(new[] { "2:1-5", "1:1-9", "1:2-3" }, source.Asked);
            Assert.Throws<ArgumentNullException>(() => new RemoteArchiveIntervalsProvider(source, null));
        }

        private class NoFeatures : IServersFeaturesProvider
        {
        }

        [Fact]
        public void SystemInfo_SystemOfAServer()
        {
            var systems = new SystemInfoProvider();
            CommonConfig first = Config(1), second = Config(2);
            systems.SaveConfig("Head office", first);
            systems.SaveConfig("Branch", second);
            systems.SaveConfig("Renamed", first);   // a known system keeps its first name

            Assert.Equal(first.Id, systems.GetSystemIdByServer(first.Servers[0].Id));
            Assert.Equal("Head office", systems.GetSystemName(first.Id));
            Assert.Equal("Branch", systems.GetSystemName(systems.GetSystemIdByServer(second.Servers[0].Id)));
            Assert.Throws<InvalidOperationException>(() => systems.GetSystemIdByServer(Guid.NewGuid()));
        }

        /// <summary>Loopback HTTP server of the episode routes (answers as the archive service does).</summary>
        private sealed class EpisodeServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public readonly int Port;
            public readonly Dictionary<string, string> Bodies = new Dictionary<string, string>();
            public readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>();
            public string Authorization;
            public volatile bool Fail;

            private const string Episode7 = "{\"Id\":7,\"StartTimeUtc\":\"2026-01-02T10:00:00Z\",\"EndTimeUtc\":\"2026-01-02T10:05:00Z\",\"Comment\":\"lobby\",\"Status\":2}";

            public EpisodeServer()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                _listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); } catch { return; }
                    string key = ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath;
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    lock (Bodies)
                    {
                        Bodies[key] = body;
                        ContentTypes[key] = ctx.Request.ContentType?.Split(';')[0];
                        Authorization = ctx.Request.Headers["Authorization"];
                    }
                    string answer = null;
                    if (!Fail)
                    {
                        switch (key)
                        {
                            case "POST /episodes/search": answer = "[" + Episode7 + "]"; break;
                            case "GET /episodes/7": answer = Episode7; break;
                            case "POST /archive-service-graphql": answer = "{\"data\":{\"episodes\":[{\"id\":7},{\"id\":9}]}}"; break;
                            case "DELETE /episodes": case "PUT /episodes/retry-upload": answer = ""; break;
                            case "GET /episodes-storage-status": answer = "{\"TotalSpaceForArchiveMb\":100,\"FreeSpaceForArchiveMb\":1,\"IsLowFreeStorageSpace\":true}"; break;
                            case "POST /episode-fragments/search": answer = "{\"EpisodeFragments\":[{\"FromTimeUtc\":\"2026-01-02T10:00:00Z\",\"ToTimeUtc\":\"2026-01-02T10:01:00Z\"}]}"; break;
                        }
                    }
                    ctx.Response.StatusCode = Fail ? 500 : answer == null ? 404 : 200;
                    byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }

            public void Dispose()
            {
                _listener.Stop();
                _listener.Close();
            }
        }
    }
}
