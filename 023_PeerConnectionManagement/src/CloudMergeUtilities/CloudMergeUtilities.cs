// Types of 023 (defined nowhere else): the contracts its services are bound to, written from
// the members the implementations of this part define and their callers use.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Contracts;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.CloudIntegration.PeerToPeer;

namespace CloudMergeUtilities
{
	/// <summary>Registration form of this part's module on the host's service list.</summary>
	internal static class ServiceRegistryExtensions
	{
		public static void Register<TService, TImplementation>(this AppServices.ModuleServiceRegistry registry) where TImplementation : TService
		{
			registry.AddSingleton<TService, TImplementation>();
		}
	}

	/// <summary>Named loggers of the module; lines go to the process log.</summary>
	public static class AppLog
	{
		public static IErrorLogger GetLogger(string name)
		{
			return new ComponentErrorLogger(name);
		}

		public static void Error(Exception exception, string message)
		{
			AppServices.Logger.Error(exception, message);
		}

		private class ComponentErrorLogger : IErrorLogger
		{
			private readonly Abstractions.ComponentLogger _logger;

			public ComponentErrorLogger(string name)
			{
				_logger = AppServices.Logger.GetLogger(name);
			}

			public void Info(string message) => _logger.Info(message);

			public void FullInfoUp(string message) => _logger.Info(message);

			public void LogDebug(string message) => _logger.Info(message);

			public void Error(string message) => _logger.Error(message);

			public void Error(Exception exception, string message) => _logger.Error(exception, message);

			public void LogError(Exception exception, string message) => _logger.Error(exception, message);
		}
	}

	/// <summary>Folders of the program.</summary>
	public static class AppPaths
	{
		/// <summary>Data folder; the server's data directory unless set.</summary>
		public static string DataDirectory;

		public static string GetDataDirectory()
		{
			return DataDirectory ?? AppServices.ServerPaths.DataDirectory;
		}
	}

	/// <summary>The cloud's base URL.</summary>
	public interface ApiEndpointProvider
	{
		string CloudUrl { get; set; }

		string GetPersonalAccountUrl();

		void Reset();
	}

	/// <summary>The cloud's system, signal-server and connection endpoints.</summary>
	public interface CloudAuthClient
	{
		Task<CloudResponse<SystemInformation>> GetSystemInformationAsync(CloudAccountCredentials credentials, CancellationToken cancellationToken);

		Task<CloudResponse<SystemInformation>> GetSystemInformationAsync(CloudAccountCredentials credentials);

		Task<CloudResponse> DeleteSystemAsync(CloudAccountCredentials credentials, int systemId, CancellationToken cancellationToken);

		Task<CloudResponse<SignalServerInformation>> GetSystemServerSignalInformationAsync(CloudAccountCredentials credentials, int systemId, Guid serverId);

		Task<CloudResponse<SignalServerInformation>> GetServerSignalInformationAsync(CloudAccountCredentials credentials, Guid serverId);

		Task<CloudResponse> UpdateSystemServersAsync(CloudAccountCredentials credentials, SystemInformation systemInformation);

		Task<CloudResponse<CloudUserConnectionInformation>> GetConnectionInformationAsync(CloudAccountCredentials credentials);
	}

	/// <summary>Cloud sync of the server.</summary>
	public interface CloudClient
	{
		Task SynchronizeAsync(Gardalor.Config.CommonConfig config, Gardalor.CloudIntegration.CloudSettings cloudSettings, CancellationToken cancellationToken);
	}

	/// <summary>The server's peer-to-peer side, run by the host as its peer-to-peer service.</summary>
	public interface PeerClientBase : AppServices.IPeerToPeerService
	{
		Task StopPeerToPeerAsync();
	}

	/// <summary>Peer links of the server to its clients.</summary>
	public interface PeerConnection
	{
		Task<IPeer> ConnectAsync(IPEndPoint clientInternalEndPoint, IPEndPoint clientExternalEndPoint, EncryptionInfo encryptionInfo, ServerConnectionDelayInfo delay);

		void CloseAllPeers(PeerCloseStatusCode closeStatus);

		void SetMessageSink(Gardalor.ClientServer.ClientLib.IPeerMessageHandler handler);
	}

	/// <summary>Punches the NAT towards a client and opens the peer link.</summary>
	public interface IPeerConnector
	{
		Task<IPeer> PunchNatAsync(IPEndPoint clientInternalEndPoint, IPEndPoint clientExternalEndPoint, EncryptionInfo encryptionInfo, ServerConnectionDelayInfo delayInfo);
	}

	/// <summary>Client side: one peer link per server.</summary>
	public interface IPeerConnectionProvider
	{
		IPeer GetOrCreatePeer(CloudAccountCredentials credentials, string srvUrl);
	}

	/// <summary>Asks the cloud's signal server for a server's peer addresses.</summary>
	public interface IPeerServerClientBase
	{
		Task<PeerServerConnectionInfoForClient> RequestPeerServerConnection(CloudAccountCredentials cloudAccountCredentials, Guid licenseId, PeerClientConnectionInfo peerClientConnectionInfo);
	}

	public interface IStunServerProvider
	{
		Task<CloudResponse<StunServerInformation>> GetStunServerAsync();
	}

	public interface ICriticalConfigChangeHandler
	{
		void HandleCriticalConfigChange();
	}

	/// <summary>The connection information the cloud gave the signed-in user.</summary>
	public interface IConnectionInfoHolder
	{
		bool IsSaved();

		bool IsCloudOnly();

		CloudUserConnectionInformation GetConnectionInfo();

		bool HasServerUrl(string serverUrl);
	}
}
