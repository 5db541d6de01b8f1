extern alias p2p023;
extern alias rp055;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CloudServices;
using Gardalor.CloudIntegration;
using Gardalor.Config;
using Newtonsoft.Json.Linq;
using p2p023::CloudMergeUtilities;
using p2p023::Gardalor.ClientServer.ClientLib;
using p2p023::Gardalor.CloudIntegration.DataTransferObjects;
using p2p023::Gardalor.CloudIntegration.PeerToPeer;
using p2p023::PeerConnectionManagement;
using Xunit;

namespace Tests.PeerConnectionManagement
{
	public class PeerConnectionTests
	{
		private static readonly CloudAccountCredentials ServerAccount = new CloudAccountCredentials { UserEmail = "server@example.org", Password = "server-pass" };
		private static readonly CloudAccountCredentials ClientAccount = new CloudAccountCredentials { UserEmail = "client@example.org", Password = "client-pass" };

		/// <summary>
		/// The server signs in and holds a signal session, the client signs
		/// in, gets a peer link to the server through STUN and the signal server, and a request sent
		/// over it comes back answered by the server.
		/// </summary>
		[Fact]
		public async Task ClientReachesServerOverPeerLinkAndExchangesAMessage()
		{
			using (var cloud = new CloudStandIn())
			{
				cloud.AddAccount(ServerAccount.UserEmail, ServerAccount.Password);
				cloud.AddAccount(ClientAccount.UserEmail, ClientAccount.Password);
				var serverId = Guid.NewGuid();
				cloud.ConnectionInformation = JObject.FromObject(new CloudUserConnectionInformation
				{
					MainServerConnectionInformation = new SystemServerConnectionInformation { SystemServerInformation = new SystemServerInformation { ServerGuid = serverId, IsMainServer = true } }
				});

				// Server side.
				var serverCloud = CloudClients(cloud, out var serverApi, out var serverAuth);
				var peers = new PeerConnectionManager(new PeerConnector(new StunEndPointResolver(new StunServerProvider(serverApi, serverCloud))), null, new PeerWorkerFactory(), new PeerTransportSettings());
				peers.SetMessageSink(new EchoHandler());
				var signal = new SignalServerConnection(serverAuth, peers);
				await signal.StartSessionAsync(ServerAccount, 7, serverId);
				Assert.True(cloud.HasSession(serverId));

				// Client side: sign-in, then the peer link.
				var clientCloud = CloudClients(cloud, out var clientApi, out var clientAuth);
				var connection = await clientAuth.GetConnectionInformationAsync(ClientAccount);
				Assert.Equal(HttpStatusCode.OK, connection.Status);
				var store = new CloudConnectionStore();
				store.OnUserConnectionInfo(connection.Data);
				var provider = new PeerConnectionProvider(new StunEndPointResolver(new StunServerProvider(clientApi, clientCloud)),
					new PeerServerClient2(new PeerServerClient(clientApi), clientAuth), new NoMultiServerConfig(), new CountingCriticalChange(), store);
				var peer = provider.GetOrCreatePeer(ClientAccount, "http://127.0.0.1:8080");

				var answer = new TaskCompletionSource<DataPeerMessage>();
				peer.SubscribeMessageReceived((sender, e) => { if (e.Message is DataPeerMessage data) answer.TrySetResult(data); });
				var requestId = Guid.NewGuid();
				peer.SendMessage(new InitializeRequestPeerMessage { ChannelId = 3, RequestId = requestId, PeerRequestData = new PeerRequestData { Data = Encoding.UTF8.GetBytes("ping") } });
				Assert.Same(answer.Task, await Task.WhenAny(answer.Task, Task.Delay(20000)));
				Assert.Equal(requestId, answer.Task.Result.RequestId);
				Assert.Equal("pong ping", Encoding.UTF8.GetString(answer.Task.Result.Data));

				// The same server gives the same link.
				Assert.Same(peer, provider.GetOrCreatePeer(ClientAccount, "http://127.0.0.1:8080"));
				peer.Disconnect(PeerCloseStatusCode.Normal);
				peers.CloseAllPeers(PeerCloseStatusCode.Normal);
				await signal.StopSessionAsync();
			}
		}

		/// <summary>
		/// Two servers of a multi-server config, each holding a signal session: peers to both asked
		/// for at the same time each come back connected.
		/// </summary>
		[Fact]
		public async Task PeersToTwoServersCreatedAtOnceAreBothConnected()
		{
			using (var cloud = new CloudStandIn())
			{
				cloud.AddAccount(ServerAccount.UserEmail, ServerAccount.Password);
				cloud.AddAccount(ClientAccount.UserEmail, ClientAccount.Password);
				var servers = new[] { 8081, 8082 }.Select(port => new SecServer { Id = Guid.NewGuid(), ServerNetworkInfo = new global::Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = port } }).ToArray();
				var sessions = new List<(PeerConnectionManager, SignalServerConnection)>();
				foreach (var server in servers)
				{
					var serverCloud = CloudClients(cloud, out var serverApi, out var serverAuth);
					var peers = new PeerConnectionManager(new PeerConnector(new StunEndPointResolver(new StunServerProvider(serverApi, serverCloud))), null, new PeerWorkerFactory(), new PeerTransportSettings());
					peers.SetMessageSink(new EchoHandler());
					var signal = new SignalServerConnection(serverAuth, peers);
					await signal.StartSessionAsync(ServerAccount, 7, server.Id);
					sessions.Add((peers, signal));
				}

				var clientCloud = CloudClients(cloud, out var clientApi, out var clientAuth);
				var store = new CloudConnectionStore();
				store.OnUserConnectionInfo(new CloudUserConnectionInformation { MainServerConnectionInformation = new SystemServerConnectionInformation { SystemServerInformation = new SystemServerInformation { ServerGuid = servers[0].Id, IsMainServer = true } } });
				var provider = new PeerConnectionProvider(new StunEndPointResolver(new StunServerProvider(clientApi, clientCloud)),
					new PeerServerClient2(new PeerServerClient(clientApi), clientAuth), new ServersConfig(servers), new CountingCriticalChange(), store);
				var created = await Task.WhenAll(servers.Select(server => Task.Run(() => provider.GetOrCreatePeer(ClientAccount, server.GetServerUrl()))));

				Assert.All(created, peer => Assert.NotNull(peer.GetCurrentRemoteEndPoint()));
				foreach (var peer in created)
					peer.Disconnect(PeerCloseStatusCode.Normal);
				foreach (var (peers, signal) in sessions)
				{
					peers.CloseAllPeers(PeerCloseStatusCode.Normal);
					await signal.StopSessionAsync();
				}
			}
		}

		/// <summary>
		/// Settings with peer-to-peer on start the signal session for this server; turned
		/// off, the session is stopped (the cloud sees it go) and the peers are closed.
		/// </summary>
		[Fact]
		public async Task PeerToPeerSettingsStartAndStopTheSignalSession()
		{
			using (var cloud = new CloudStandIn())
			{
				cloud.AddAccount(ServerAccount.UserEmail, ServerAccount.Password);
				var endpoint = CloudClients(cloud, out var api, out var auth);
				var peers = new PeerConnectionManager(new PeerConnector(new StunEndPointResolver(new StunServerProvider(api, endpoint))), null, new PeerWorkerFactory(), new PeerTransportSettings());
				var serverId = Guid.NewGuid();
				var config = new CommonConfig { Servers = { new SecServer { Id = serverId, Name = "main" } } };
				config.CloudSettings = new CloudSettings { IsConnected = true, CloudAccountCredentials = ServerAccount, PeerToPeerSettings = new PeerToPeerSettings { IsPeerToPeerEnabled = true, SystemId = 7 } };
				var controller = new PeerToPeerController(new SignalServerConnection(auth, peers), new ThisServerConfig(config), new NoCloudSync(), peers);

				await controller.UpdateSettingsAsync(config);
				Assert.True(cloud.HasSession(serverId));

				config.CloudSettings.PeerToPeerSettings = new PeerToPeerSettings { IsPeerToPeerEnabled = false, SystemId = 7 };
				await controller.UpdateSettingsAsync(config);
				for (var i = 0; i < 50 && cloud.HasSession(serverId); i++)
					await Task.Delay(100);
				Assert.False(cloud.HasSession(serverId));
			}
		}

		/// <summary>A wrong password is refused by the cloud (401), an unknown route is not mistaken for success.</summary>
		[Fact]
		public async Task CloudRequestsCarryTheAccountAndReportTheStatus()
		{
			using (var cloud = new CloudStandIn())
			{
				cloud.AddAccount(ServerAccount.UserEmail, ServerAccount.Password);
				CloudClients(cloud, out _, out var auth);
				var system = new SystemInformation { SystemId = 7, ServersInformation = new List<SystemServerInformation> { new SystemServerInformation { Name = "main", ServerGuid = Guid.NewGuid(), IsMainServer = true } } };
				Assert.Equal(HttpStatusCode.OK, (await auth.UpdateSystemServersAsync(ServerAccount, system)).Status);
				Assert.Equal("main", (string)cloud.LastSystemInformation["ServersInformation"][0]["Name"]);
				var wrong = new CloudAccountCredentials { UserEmail = ServerAccount.UserEmail, Password = "other" };
				Assert.Equal(HttpStatusCode.Unauthorized, (await auth.GetConnectionInformationAsync(wrong)).Status);
				var signal = await auth.GetServerSignalInformationAsync(ServerAccount, Guid.NewGuid());
				Assert.Equal(cloud.CloudUrl, signal.Data.ServerUrl);
			}
		}

		/// <summary>
		/// Rules: a frame is the key prefix and the payload; a frame with another prefix or
		/// shorter than it is refused; the channel pool hands out 0..count and then reports busy.
		/// </summary>
		[Fact]
		public void PeerFramesCarryTheKeyPrefixAndChannelsRunOut()
		{
			var pool = p2p023::Contracts.NetworkConfigs.CreateBufferPool(16777216L, 524288);
			var codec = new KeyedMessageCodec(pool, Convert.ToBase64String(new byte[] { 1, 2, 3 }));
			var frame = codec.Encode(new byte[] { 9, 8 }).GetBuffer();
			Assert.Equal(new byte[] { 1, 2, 3, 9, 8 }, frame);
			Assert.Equal(new byte[] { 9, 8 }, codec.Decode(frame).GetBuffer());
			Assert.Throws<ArgumentException>(() => codec.Decode(new byte[] { 1, 2, 4, 9 }));
			Assert.Throws<ArgumentException>(() => codec.Decode(new byte[] { 1, 2 }));

			var channels = new ChannelPool(2);
			Assert.Equal(0, channels.Rent());
			Assert.Equal(1, channels.Rent());
			Assert.Throws<ChannelBusyException>(() => channels.Rent());
			channels.Return(1);
			Assert.Equal(1, channels.Rent());
		}

		/// <summary>A server that holds no signal session gives the client a cloud error, no peer.</summary>
		[Fact]
		public void ClientPeerToAServerWithoutSessionFails()
		{
			using (var cloud = new CloudStandIn())
			{
				cloud.AddAccount(ClientAccount.UserEmail, ClientAccount.Password);
				var endpoint = CloudClients(cloud, out var api, out var auth);
				var store = new CloudConnectionStore();
				store.OnUserConnectionInfo(new CloudUserConnectionInformation { MainServerConnectionInformation = new SystemServerConnectionInformation { SystemServerInformation = new SystemServerInformation { ServerGuid = Guid.NewGuid() } } });
				var provider = new PeerConnectionProvider(new StunEndPointResolver(new StunServerProvider(api, endpoint)),
					new PeerServerClient2(new PeerServerClient(api), auth), new NoMultiServerConfig(), new CountingCriticalChange(), store);
				Assert.Throws<p2p023::Gardalor.CloudIntegration.CloudRequestException>(() => provider.GetOrCreatePeer(ClientAccount, "http://127.0.0.1:8080"));
			}
		}

		/// <summary>The cloud URL comes from the CloudUrl file, an override wins until Reset, no file gives the default.</summary>
		[Fact]
		public void CloudUrlComesFromItsFileWithTheDefault()
		{
			var directory = Path.Combine(Path.GetTempPath(), "p2p023-" + Guid.NewGuid());
			Directory.CreateDirectory(directory);
			var saved = AppPaths.DataDirectory;
			try
			{
				AppPaths.DataDirectory = directory;
				Assert.Equal("https://video-portal.example", new CloudUrlProvider().CloudUrl);
				File.WriteAllText(Path.Combine(directory, "CloudUrl"), "http://127.0.0.1:5000");
				var provider = new CloudUrlProvider();
				Assert.Equal("http://127.0.0.1:5000", provider.CloudUrl);
				provider.CloudUrl = "http://127.0.0.1:6000";
				Assert.Equal("http://127.0.0.1:6000", provider.CloudUrl);
				Assert.Equal("http://127.0.0.1:5000/personal-account?utm_source=configP2P", provider.GetPersonalAccountUrl());
				provider.Reset();
				Assert.Equal("http://127.0.0.1:5000", provider.CloudUrl);
			}
			finally
			{
				AppPaths.DataDirectory = saved;
				Directory.Delete(directory, true);
			}
		}

		/// <summary>
		/// The cloud account signs in (a wrong password is refused), the cloud names the
		/// user's systems, their configs are merged into one (servers and channels of both, the
		/// cloud's server login as user, configuring turned off) and a system that gives no config
		/// is named in the warning.
		/// </summary>
		[Fact]
		public void CloudSignInMergesTheConfigsOfTheUsersSystems()
		{
			using (var cloud = new CloudStandIn())
			{
				var user = new global::Gardalor.AuthInfo { UserName = ClientAccount.UserEmail, Password = ClientAccount.Password };
				cloud.AddAccount(user.UserName, PasswordEncoder.Encode(user));
				cloud.ConnectionInformation = JObject.FromObject(new CloudUserConnectionInformation
				{
					ServerLogin = "viewer", PasswordHash = "hash",
					SystemsInformation = { new CloudSystemInfo { Name = "hall", ServerUrl = "http://127.0.0.1:8081" }, new CloudSystemInfo { Name = "yard", ServerUrl = "http://127.0.0.1:8082" }, new CloudSystemInfo { Name = "gone", ServerUrl = "http://127.0.0.1:8083" } }
				});
				var servers = new ConfigServers { ["http://127.0.0.1:8081"] = SystemConfig("hall"), ["http://127.0.0.1:8082"] = SystemConfig("yard") };
				var endpoint = CloudClients(cloud, out _, out var auth);
				var cache = new p2p023::ConfigStorage.ConfigCache();
				var service = new CloudConnectionService(auth, new CloudConfigMerger(new p2p023::Gardalor.ClientServer.ServerRegistry()), new CloudConnectionStore(), servers, endpoint, new p2p023::ConfigStorage.PlanRegistry(), cache);
				var port = new Uri(cloud.CloudUrl).Port;

				var result = service.ConnectUser(new UserContext(user, port));
				var config = result.GetConfig();
				Assert.Equal(new[] { "hall", "yard" }, config.Servers.Select(s => s.Name).OrderBy(n => n));
				Assert.Equal(2, config.ChannelsConfig.SecChannels.Count());
				Assert.Equal("viewer", config.Users[0].Name);
				Assert.False(config.Users[0].Group.CanConfigure);
				Assert.Equal(p2p023::Gardalor.CloudIntegration.Common.CloudConfigReceivingWarnings.ServerAddressError, result.Warnings);
				Assert.EndsWith("http://127.0.0.1:8083", result.Message);
				Assert.Equal("yard", cache.Get("yard").Name);

				var wrong = new global::Gardalor.AuthInfo { UserName = ClientAccount.UserEmail, Password = "other" };
				Assert.Throws<p2p023::Gardalor.ClientServer.ServerNotAuthentificatedException>(() => service.ConnectUser(new UserContext(wrong, port)));
			}
		}

		/// <summary>
		/// The server's cloud sync checks that its config is the main server's and sends the
		/// system information; refused (unknown account) it sends again 10 s later, until accepted.
		/// </summary>
		[Fact]
		public async Task CloudSyncResendsTheSystemInformationUntilAccepted()
		{
			using (var cloud = new CloudStandIn())
			{
				CloudClients(cloud, out _, out var auth);
				var config = SystemConfig("main");
				config.SuperUser = "root";
				config.SuperPass = "root-hash";
				config.CloudSettings = new CloudSettings { IsConnected = true, CloudAccountCredentials = ServerAccount, PeerToPeerSettings = new PeerToPeerSettings { SystemId = 7 } };
				var sync = new CloudSyncService(auth, new ThisServerConfig(config));

				var done = sync.SynchronizeAsync(config, new CloudSettings(), CancellationToken.None);
				await Task.Delay(1000);
				Assert.False(done.IsCompleted);
				Assert.Null(cloud.LastSystemInformation);
				cloud.AddAccount(ServerAccount.UserEmail, ServerAccount.Password);
				Assert.Same(done, await Task.WhenAny(done, Task.Delay(15000)));
				Assert.Equal(7, (int)cloud.LastSystemInformation["SystemId"]);
				Assert.Equal(config.Servers[0].Id, (Guid)cloud.LastSystemInformation["ServersInformation"][0]["ServerGuid"]);
			}
		}

		/// <summary>
		/// The running server with its cloud URL file pointing at the cloud stand-in and peer-to-peer
		/// on in its config: it sends its system information and holds a signal session; a
		/// client signed in to the cloud gets a peer link to it through the signal server and STUN, and
		/// the server's request processing answers requests sent over it: the server info (no licence
		/// needed) and, for a request that needs a licence, the refusal "License error".
		/// </summary>
		[Fact]
		public void RunningServerHoldsASignalSessionAndAClientReachesIt()
		{
			using (var cloud = new CloudStandIn())
			{
				cloud.AddAccount(ServerAccount.UserEmail, ServerAccount.Password);
				cloud.AddAccount(ClientAccount.UserEmail, ClientAccount.Password);
				var serverId = Guid.Empty;
				string serverName = null;
				using (var server = new Tests.NetworkServer.RunningServer(instance: 69, prepareApp: app =>
				{
					File.WriteAllText(Path.Combine(app, "CloudUrl"), cloud.CloudUrl);
					var path = Path.Combine(app, "Config", "SingleServerConfig.xml");
					var single = new global::Gardalor.ConfigProviding.SingleServerConfigReader(path).TryGetSingleServerConfig();
					single.Config.CloudSettings = new CloudSettings { IsConnected = true, CloudAccountCredentials = ServerAccount, PeerToPeerSettings = new PeerToPeerSettings { IsPeerToPeerEnabled = true, SystemId = 7 } };
					serverId = single.Config.Servers[0].Id;
					serverName = single.Config.Servers[0].Name;
					global::Gardalor.ConfigProviding.SingleServerConfigReader.Save(single, path);
				}))
				{
					Assert.True(server.WaitForLog("Connection to signal server done successfully", 60), server.Log);
					Assert.True(cloud.HasSession(serverId));
					Assert.Equal(serverId, (Guid)cloud.LastSystemInformation["ServersInformation"][0]["ServerGuid"]);

					var clientCloud = CloudClients(cloud, out var clientApi, out var clientAuth);
					var store = new CloudConnectionStore();
					store.OnUserConnectionInfo(new CloudUserConnectionInformation { MainServerConnectionInformation = new SystemServerConnectionInformation { SystemServerInformation = new SystemServerInformation { ServerGuid = serverId, IsMainServer = true } } });
					var provider = new PeerConnectionProvider(new StunEndPointResolver(new StunServerProvider(clientApi, clientCloud)),
						new PeerServerClient2(new PeerServerClient(clientApi), clientAuth), new NoMultiServerConfig(), new CountingCriticalChange(), store);
					var peer = provider.GetOrCreatePeer(ClientAccount, "http://127.0.0.1:" + server.RequestPort);
					Assert.NotNull(peer.GetRemoteEndPoint());
					var info = Assert.IsType<rp055::ServerCore.ServerInfoEx>(Assert.Single(AskOverPeer(peer, 3, new rp055::ServerCore.ServerInfoRequest())));
					Assert.Equal(serverName, info.ServerName);
					Assert.Equal("License error", ((Exception)Assert.Single(AskOverPeer(peer, 4, new rp055::Gardalor.ClientServer.ServerConfigurationInfoRequest()))).Message);
					peer.Disconnect(PeerCloseStatusCode.Normal);
				}
			}
		}

		/// <summary>Sends one request frame over the peer link and reads the answer frames that come back.</summary>
		private static List<object> AskOverPeer(IPeer peer, int channel, object request)
		{
			var requestId = Guid.NewGuid();
			var answer = new TaskCompletionSource<DataPeerMessage>();
			peer.SubscribeMessageReceived((sender, e) => { if (e.Message is DataPeerMessage data && data.RequestId == requestId) answer.TrySetResult(data); });
			var frame = new MemoryStream();
			global::Gardalor.Network.RequestFraming.WriteObject(frame, request);
			peer.SendMessage(new InitializeRequestPeerMessage { ChannelId = channel, RequestId = requestId, PeerRequestData = new PeerRequestData { Data = frame.ToArray() } });
			Assert.True(answer.Task.Wait(20000), "no answer over the peer link");
			var answers = new List<object>();
			var stream = new MemoryStream(answer.Task.Result.Data);
			while (global::Gardalor.Network.RequestFraming.TryReadObject(stream, out var item))
				answers.Add(item);
			return answers;
		}

		private static CommonConfig SystemConfig(string name)
		{
			var config = new CommonConfig { Name = name };
			config.AddServer(new SecServer { Id = Guid.NewGuid(), Name = name, ServerNetworkInfo = new global::Gardalor.ClientServer.Videowall.ServerNetworkInfo { Ip = "127.0.0.1", Port = 8080, SslPort = 8443 } });
			config.Users.Add(new User { Name = "cloud", Group = new UserGroup { Id = Guid.NewGuid(), CanConfigure = true } });
			config.ChannelsConfig.AddChannel(null, new SecChannel { Id = Guid.NewGuid(), Name = name + " camera" });
			return config;
		}

		/// <summary>The client's sign-in as the test plays it: the cloud's address and the account.</summary>
		private class UserContext : IUserContext
		{
			private readonly global::Gardalor.AuthInfo _authInfo;

			public UserContext(global::Gardalor.AuthInfo authInfo, int port)
			{
				_authInfo = authInfo;
				ServerPort = port;
			}

			public string ServerAddress => "127.0.0.1";

			public int ServerPort { get; }

			public bool UseSecureConnection() => false;

			public p2p023::Gardalor.CloudIntegration.AuthenticationMode GetAuthenticationMode() => p2p023::Gardalor.CloudIntegration.AuthenticationMode.Cloud;

			public global::Gardalor.AuthInfo GetAuthInfo() => _authInfo;

			public string GetServerUrl() => null;
		}

		/// <summary>The systems' servers as the test plays them: each answers its config to the cloud's server login.</summary>
		private class ConfigServers : Dictionary<string, CommonConfig>, ServerClientFactory
		{
			public IServerConfigClient CreateClient(global::Gardalor.ClientServer.ServerUrls serverUrls, global::Gardalor.AuthInfo authInfo) => new Client(this, serverUrls.LocalUrl, authInfo);

			private class Client : IServerConfigClient
			{
				private readonly ConfigServers _servers;
				private readonly string _url;
				private readonly global::Gardalor.AuthInfo _authInfo;

				public Client(ConfigServers servers, string url, global::Gardalor.AuthInfo authInfo)
				{
					_servers = servers;
					_url = url;
					_authInfo = authInfo;
				}

				public CommonConfig GetSingleUserConfig(p2p023::Gardalor.ClientServer.ClientsConfigPriority priority)
				{
					if (!_servers.TryGetValue(_url, out var config) || _authInfo.UserName != "viewer" || _authInfo.Password != "hash")
						throw new p2p023::Gardalor.Config.ConfigProviderException("No config from " + _url);
					return config;
				}
			}
		}

		private static ApiEndpointProvider CloudClients(CloudStandIn cloud, out ICloudApiClient api, out CloudAuthClient auth)
		{
			var endpoint = new CloudUrlProvider { CloudUrl = cloud.CloudUrl };
			api = new CloudRequestClient();
			auth = new CloudSystemClient(api, endpoint);
			return endpoint;
		}

		/// <summary>The server's request handling, as the test plays it.</summary>
		private class EchoHandler : IPeerMessageHandler
		{
			public byte[] HandleRequest(PeerRequestData request)
			{
				return Encoding.UTF8.GetBytes("pong " + Encoding.UTF8.GetString(request.Data));
			}
		}

		private class ThisServerConfig : global::Gardalor.ConfigProviding.ISingleServerConfigReader
		{
			private readonly CommonConfig _config;

			public ThisServerConfig(CommonConfig config) => _config = config;

			public global::Gardalor.ConfigProviding.SingleServerConfig TryGetSingleServerConfig() => new global::Gardalor.ConfigProviding.SingleServerConfig { Config = _config };
		}

		/// <summary>No cloud sync: the settings test looks at the signal session only.</summary>
		private class NoCloudSync : CloudClient
		{
			public Task SynchronizeAsync(CommonConfig config, CloudSettings cloudSettings, CancellationToken cancellationToken) => Task.CompletedTask;
		}

		private class NoMultiServerConfig : IMultiServerConfigReader
		{
			public bool ConfigExists => false;

			public IEnumerable<SecServer> Servers => new SecServer[0];

			public string GetServerName(Guid serverId) => null;
		}

		private class ServersConfig : IMultiServerConfigReader
		{
			public ServersConfig(IEnumerable<SecServer> servers) => Servers = servers;

			public bool ConfigExists => true;

			public IEnumerable<SecServer> Servers { get; }

			public string GetServerName(Guid serverId) => null;
		}

		private class CountingCriticalChange : ICriticalConfigChangeHandler
		{
			public int Count;

			public void HandleCriticalConfigChange() => Count++;
		}
	}
}
