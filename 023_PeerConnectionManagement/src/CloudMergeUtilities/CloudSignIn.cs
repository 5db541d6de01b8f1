// Types of 023 (defined nowhere else): what the client's cloud sign-in and config merge
// (CloudConnectionService, CloudConfigMerger) are bound to, written from their calls. The client
// host gives the user context and the server config client (ServerClientFactory).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.Common;
using Gardalor.Config;
using Gardalor.ConfigProviding;

namespace CloudMergeUtilities
{
	/// <summary>What a sign-in gave: a config (with warnings), or why there is none.</summary>
	public class ConnectionResult
	{
		public static readonly ConnectionResult RequestFailed = new ConnectionResult(ConnectionState.RequestFailed);
		public static readonly ConnectionResult NoSystems = new ConnectionResult(ConnectionState.NoSystems);
		public static readonly ConnectionResult AllUnreachable = new ConnectionResult(ConnectionState.AllUnreachable);

		private readonly CommonConfig config;

		private ConnectionResult(ConnectionState state)
		{
			State = state;
		}

		public ConnectionResult(CommonConfig config) : this(config, CloudConfigReceivingWarnings.OK, string.Empty)
		{
		}

		public ConnectionResult(CommonConfig config, CloudConfigReceivingWarnings warnings, string message)
		{
			this.config = config;
			State = ConnectionState.Connected;
			Warnings = warnings;
			Message = message;
		}

		public ConnectionState State { get; }

		public CloudConfigReceivingWarnings Warnings { get; }

		public string Message { get; }

		public CommonConfig GetConfig()
		{
			if (config == null)
				throw new InvalidOperationException("No config was received: " + State);
			return config;
		}
	}

	public enum ConnectionState
	{
		Connected,
		RequestFailed,
		NoSystems,
		AllUnreachable
	}

	/// <summary>The client's cloud sign-in.</summary>
	public interface ICloudConnectionService
	{
		ConnectionResult ConnectUser(IUserContext userContext);
	}

	/// <summary>The sign-in the user entered: cloud account or server address, and the mode.</summary>
	public interface IUserContext
	{
		string ServerAddress { get; }

		int ServerPort { get; }

		bool UseSecureConnection();

		AuthenticationMode GetAuthenticationMode();

		AuthInfo GetAuthInfo();

		string GetServerUrl();
	}

	/// <summary>The client's config requests to a server.</summary>
	public interface ServerClientFactory
	{
		IServerConfigClient CreateClient(ServerUrls serverUrls, AuthInfo authInfo);
	}

	public interface IServerConfigClient
	{
		CommonConfig GetSingleUserConfig(ClientsConfigPriority priority);
	}

	public static class UserConnectionHelper
	{
		/// <summary>The client's address as the last server saw it.</summary>
		public static string ClientIp { get; set; }

		public static string BuildServerUrl(string address, int port, bool secure)
		{
			return (secure ? "https://" : "http://") + address + ":" + port;
		}
	}

	/// <summary>The sign-in mode of the client process.</summary>
	public static class AuthenticationState
	{
		public static AuthenticationMode Mode { get; private set; } = AuthenticationMode.Cloud;

		public static void SetAuthenticationMode(AuthenticationMode mode)
		{
			Mode = mode;
		}
	}

	/// <summary>The cloud account's password as the cloud takes it: SHA-256 of the password, hex.</summary>
	public static class PasswordEncoder
	{
		public static string Encode(AuthInfo authInfo)
		{
			using (var sha = SHA256.Create())
				return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(authInfo.Password ?? string.Empty))).Replace("-", string.Empty).ToLowerInvariant();
		}
	}

	/// <summary>Which address each server of a merged config is reached at.</summary>
	public static class ServerMapUpdater
	{
		private static readonly ConcurrentDictionary<Guid, ServerUrls> urls = new ConcurrentDictionary<Guid, ServerUrls>();

		public static void SetServerUrls(ServerUrls serverUrls, Guid serverId)
		{
			urls[serverId] = serverUrls;
		}

		public static ServerUrls GetServerUrls(Guid serverId)
		{
			return urls.TryGetValue(serverId, out var found) ? found : null;
		}
	}

	public class CloudConnectionException : GardalorException
	{
		public CloudConnectionException(string message) : base(message)
		{
		}
	}
}

namespace Gardalor.CloudIntegration
{
	/// <summary>Local: signed in to a server directly; Cloud: through the cloud account.</summary>
	public enum AuthenticationMode
	{
		Local,
		Cloud
	}
}

namespace Gardalor.CloudIntegration.Common
{
	[Flags]
	public enum CloudConfigReceivingWarnings
	{
		None = 0,
		OK = 0,
		PeerUnreachable = 1,
		ServerAddressError = 2,
		ProQuasarModuleUnSupported = 4,
		ProXoomModuleDisabled = 8
	}
}

namespace Gardalor.ClientServer
{
	public enum ClientsConfigPriority
	{
		FullGroupAccessSupportNotPrefered
	}

	/// <summary>The servers the client reaches, by address.</summary>
	public class ServerRegistry
	{
		private readonly List<ServerUrls> servers = new List<ServerUrls>();

		public void AddServerUrls(ServerUrls serverUrls)
		{
			lock (servers)
				if (!servers.Exists(s => s.LocalUrl == serverUrls.LocalUrl))
					servers.Add(serverUrls);
		}

		public IList<ServerUrls> GetServers()
		{
			lock (servers)
				return servers.ToArray();
		}
	}
}

namespace Gardalor.Config
{
	/// <summary>The config could not be read from a server.</summary>
	public class ConfigProviderException : GardalorException
	{
		public ConfigProviderException(string message) : base(message)
		{
		}
	}
}

namespace ConfigStorage
{
	/// <summary>Which server each plan of a merged config is loaded from.</summary>
	public interface IPlanRegistry
	{
		void RegisterServerPlans(List<Plan> plans, Guid configId, string serverUrl, AuthInfo authInfo);

		void RegisterMergedPlans(List<Plan> plans, Guid configId);
	}

	public class PlanRegistry : IPlanRegistry
	{
		private readonly ConcurrentDictionary<Guid, Tuple<string, AuthInfo>> planServers = new ConcurrentDictionary<Guid, Tuple<string, AuthInfo>>();
		private readonly ConcurrentDictionary<Guid, List<Plan>> mergedPlans = new ConcurrentDictionary<Guid, List<Plan>>();

		public void RegisterServerPlans(List<Plan> plans, Guid configId, string serverUrl, AuthInfo authInfo)
		{
			foreach (var plan in plans)
				planServers[plan.Id] = Tuple.Create(serverUrl, authInfo);
		}

		public void RegisterMergedPlans(List<Plan> plans, Guid configId)
		{
			mergedPlans[configId] = plans;
		}

		public string GetPlanServer(Guid planId) => planServers.TryGetValue(planId, out var server) ? server.Item1 : null;

		public List<Plan> GetMergedPlans(Guid configId) => mergedPlans.TryGetValue(configId, out var plans) ? plans : null;
	}

	/// <summary>The configs received at sign-in, by system (or server) name.</summary>
	public interface IConfigCache
	{
		void Store(string name, CommonConfig config);

		CommonConfig Get(string name);
	}

	public class ConfigCache : IConfigCache
	{
		private readonly ConcurrentDictionary<string, CommonConfig> configs = new ConcurrentDictionary<string, CommonConfig>();

		public void Store(string name, CommonConfig config) => configs[name ?? string.Empty] = config;

		public CommonConfig Get(string name) => configs.TryGetValue(name ?? string.Empty, out var config) ? config : null;
	}
}

namespace Gardalor.ClientServer
{
	/// <summary>The server's answer about itself as the client sees it (its view of the client's address).</summary>
	internal class ServerInfoEx
	{
		public string ClientIp { get; set; }
	}

	/// <summary>The server refused the sign-in.</summary>
	public class ServerNotAuthentificatedException : GardalorException
	{
		public ServerNotAuthentificatedException(string message) : base(message)
		{
		}
	}
}

namespace PeerConnectionManagement.Localization
{
	using Store = global::Localization.LocalizationStore;

	/// <summary>Texts of the cloud sign-in (language file keys Cloud.SignIn.*).</summary>
	internal static class Messages
	{
		public static string CloudAccessDenied() => Store.GetInstance().GetString("Cloud.SignIn.AccessDenied");

		public static string ServerAddressErrors() => Store.GetInstance().GetString("Cloud.SignIn.ServerAddressErrors");
	}

	internal static class ErrorMessages
	{
		public static class ConfigErrors
		{
			public static string NoConfigReceived() => Store.GetInstance().GetString("Cloud.SignIn.NoConfigReceived");
		}
	}
}
