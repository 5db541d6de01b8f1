extern alias a010;
extern alias app053;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using app053::App.Archiving;
using app053::AppServices;
using app053::Gardalor.ConfigProviding;
using Plan = Gardalor.ConfigProviding.Plan;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Network;
using Xunit;
using ConfigHash = a010::Gardalor.Config.ConfigHash.SingleUserConfigHash;
using HashRequest = a010::Gardalor.Config.ConfigHash.Requests.GetSingleUserConfigHashRequest;
using ConfigRequest = a010::Gardalor.ConfigProviding.CommonConfigRequest;
using Videowall = a010::Gardalor.ClientServer.Videowall.VideowallConfig;
using VideowallRequest = a010::Gardalor.ClientServer.Videowall.GetVideowallConfigRequest;
using SaveVideowall = a010::Gardalor.ConfigProviding.SaveVideowallConfigRequest;
using PlanRequest = a010::Gardalor.ConfigProviding.GetPlanRequest;
using MissingPlansRequest = a010::Gardalor.ClientServer.RemoteClientControl.Processors.GetNonExistedPlansRequest;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// The client's shared config reloaded from its config server (053 CommonConfigManager over the
    /// caching config client and ConfigProvider) against a loopback server answering as 010's
    /// config processors do behind the licence check (the user's config hash, the user's config).
    /// </summary>
    [Collection("053 client session")]
    public class ConfigClientTests
    {
        private sealed class ConfigServer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly ConcurrentQueue<object> Requests = new ConcurrentQueue<object>();
            public volatile CommonConfig Config;
            public volatile string Hash = "h1";
            public volatile Videowall Videowall;
            public readonly List<Guid> MissingPlans = new List<Guid>();

            public ConfigServer()
            {
                _listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Url => "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

            private void Serve()
            {
                try
                {
                    while (true)
                        using (var client = _listener.AcceptTcpClient())
                        {
                            object request;
                            RequestFraming.TryReadObject(client.GetStream(), out request);
                            Requests.Enqueue(request);
                            if (request is HashRequest)
                                RequestFraming.WriteObject(client.GetStream(), new ConfigHash { HashString = Hash, ConfigId = Config.Id, UserId = Config.Users[0].Id });
                            else if (request is ConfigRequest)
                                RequestFraming.WriteObject(client.GetStream(), Config);
                            else if (request is MissingPlansRequest)
                                RequestFraming.WriteObject(client.GetStream(), MissingPlans);
                            else if (request is PlanRequest plan)
                                RequestFraming.WriteObject(client.GetStream(), plan.PlanId.ToByteArray());
                            else if (request is VideowallRequest)
                                RequestFraming.WriteObject(client.GetStream(), Videowall);
                            RequestFraming.WriteEnd(client.GetStream());
                        }
                }
                catch (Exception)
                {
                }
            }

            public void Dispose() => _listener.Stop();
        }

        internal sealed class TimedOutHolder : ICloudConfigClient
        {
            public ConfigHolderResult GetCommonConfigFromLocalHolder(ConfigRequestContext context) => new ConfigHolderResult(true, null);
        }

        /// <summary>The user's config client as the client's config service factory builds it (CachingConfigProvider over ConfigProvider).</summary>
        internal sealed class CachingFactory : IConfigServiceFactory
        {
            private readonly string _hashFolder = Path.Combine(Path.GetTempPath(), "h053-hash-" + Guid.NewGuid().ToString("N"));
            private readonly SingleUserConfigCache _configs = new SingleUserConfigCache();

            public ISingleUserConfigProvider GetSingleUserConfigProvider(ServerUrls serverUrls, AuthInfo authInfo) =>
                new CachingConfigProvider(new ConfigProvider(serverUrls, authInfo), new SingleUserConfigHashCache(_hashFolder), _configs, serverUrls, authInfo);
        }

        private static CommonConfig Config(params Guid[] channels)
        {
            var config = new CommonConfig { Id = Guid.NewGuid() };
            config.Users.Add(new User { Id = Guid.NewGuid(), Name = "op", PassHash = "" });
            foreach (Guid id in channels)
                config.ChannelsConfig.AddChannel(null, new SecChannel { Id = id, Name = "Cam" });
            return config;
        }

        [Fact]
        public void CommonConfig_ReloadedFromTheConfigServer_CachedByHash()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            using (var server = new ConfigServer())
            {
                AppSession.Start(new ClientSession(server.Url, AuthInfo.CreateFromStrings("op", "pw")));
                var manager = new CommonConfigManager(new TimedOutHolder(), new CachingFactory());
                int changed = 0, critical = 0;
                manager.ConfigOnServerChanged += () => changed++;
                manager.ConfigOnServerChangedCritical += () => critical++;
                manager.SetCommonConfig(Config(a));

                // The server's config has another channel set: loaded through the hash and config
                // requests (the holder timed out), the client must restart; the login's password is
                // put back on its user.
                server.Config = Config(a, b);
                manager.OnConfigChanged();
                Assert.Equal(server.Config.Id, manager.GetCommonConfig().Id);
                Assert.Equal(2, manager.GetCommonConfig().ChannelsConfig.SecChannelsCount);
                Assert.Equal("pw", manager.GetCommonConfig().GetUserByName("op").PassHash);
                Assert.Equal(new[] { 1, 1 }, new[] { changed, critical });
                var config = Assert.IsType<ConfigRequest>(server.Requests.ToArray()[1]);
                Assert.Equal("op", config.AuthInfo.UserName);

                // Same hash: the client's copy (the password again the login's), no config request.
                manager.ResetChangedConfigState();
                manager.OnConfigChanged();
                Assert.Equal(3, server.Requests.Count);
                Assert.Equal("pw", manager.GetCommonConfig().GetUserByName("op").PassHash);
                Assert.Equal(new[] { 2, 1 }, new[] { changed, critical });

                // The server's hash changed: the config is asked again.
                server.Hash = "h2";
                server.Config.Name = "renamed";
                manager.OnConfigChanged();
                Assert.Equal(5, server.Requests.Count);
                Assert.Equal("renamed", manager.GetCommonConfig().Name);
            }
        }

        [Fact]
        public void VideowallLayout_WatchedAndSaved()
        {
            // The watcher polls the server's video-wall layout each second: a later change time raises
            // the handlers, an equal one does not; a save goes to the server as its command.
            using (var server = new ConfigServer())
            {
                var first = new Videowall { ChangeTime = new DateTime(2026, 1, 1) };
                first.Monitors[1] = Guid.NewGuid();
                server.Videowall = first;
                var seen = new BlockingCollection<Videowall>();
                var watcher = new VideowallConfigWatcher(AuthInfo.CreateFromStrings("op", "pw"), new ServerUrls(server.Url));
                try
                {
                    watcher.AddConfigChangedHandler(seen.Add);
                    Videowall got;
                    Assert.True(seen.TryTake(out got, 20000));
                    Assert.Equal(first.Monitors[1], got.Monitors[1]);
                    server.Videowall = new Videowall { ChangeTime = first.ChangeTime };
                    Assert.False(seen.TryTake(out got, 1500));
                    server.Videowall = new Videowall { ChangeTime = first.ChangeTime.AddMinutes(1) };
                    Assert.True(seen.TryTake(out got, 20000));
                    Assert.Same(got, watcher.GetCurrentConfig());

                    watcher.SaveConfig(first);
                    Assert.Contains(server.Requests, r => r is SaveVideowall save && save.NewVideowallConfig.Monitors[1] == first.Monitors[1]);
                }
                finally
                {
                    watcher.Dispose();
                }
            }
        }

        [Fact]
        public void PlanImages_DownloadedAndOrphansDeleted()
        {
            // Plan images the client lacks are asked of the server (the first plan's too, not those the
            // server reports missing) and written under the group's folder; Guid-named files of no plan go.
            string before = AppPaths.DataDirectory;
            AppPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "h053-plans-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var server = new ConfigServer())
                {
                    Guid group = Guid.NewGuid();
                    var plans = Enumerable.Range(0, 4).Select(i => new Plan { ImageId = Guid.NewGuid() }).ToList();
                    string folder = Path.Combine(AppPaths.GetPlansDirectory(), group.ToString());
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(Path.Combine(folder, plans[3].ImageId.ToString()), "local");
                    File.WriteAllText(Path.Combine(folder, Guid.NewGuid().ToString()), "orphan");
                    File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
                    server.MissingPlans.Add(plans[2].ImageId);
                    var synchronizer = new PlanImageSynchronizer(new CachingFactory());

                    synchronizer.SaveNewPlanImages(plans, group, server.Url, AuthInfo.CreateFromStrings("op", "pw"));
                    Assert.Equal(new[] { plans[0].ImageId, plans[1].ImageId, plans[2].ImageId }, server.Requests.OfType<MissingPlansRequest>().Single().PlansIds);
                    Assert.Equal(new[] { plans[0].ImageId, plans[1].ImageId }, server.Requests.OfType<PlanRequest>().Select(r => r.PlanId));
                    Assert.Equal(plans[1].ImageId.ToByteArray(), File.ReadAllBytes(Path.Combine(folder, plans[1].ImageId.ToString())));

                    synchronizer.DeleteOrphanedPlanImages(plans, group);
                    Assert.Equal(new[] { plans[0].ImageId.ToString(), plans[1].ImageId.ToString(), plans[3].ImageId.ToString(), "notes.txt" }.OrderBy(n => n),
                        Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
                }
            }
            finally
            {
                AppPaths.DataDirectory = before;
            }
        }
}
}
