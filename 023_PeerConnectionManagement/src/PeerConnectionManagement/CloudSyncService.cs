/*
 * Sends the local system's server list to the cloud. First it asks the first listed server for its
 * storage id, checks that the id matches that server's own id, and fetches the full config from
 * it. SynchronizeAsync runs the whole flow. It fetches the config, may delete the cloud system
 * record when the user disconnected locally, and then retries sending system information every ten
 * seconds. The retries stop when the cloud answers OK or cancellation is requested.
 */
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.Config;
using Gardalor.ConfigProviding.Requests;
using Gardalor.Network;
using AuthInfo = Gardalor.AuthInfo;

namespace PeerConnectionManagement
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Net.Http;
	using System.Threading;
	using System.Threading.Tasks;
	using Gardalor.ClientServer;
	using Gardalor.Util.TaskUtility;
	using Contracts;
	using CloudMergeUtilities;

	internal class CloudSyncService : 
		CloudClient,
		IBackgroundWorker
	{
		private readonly CloudAuthClient authClient;
		private readonly Gardalor.ConfigProviding.ISingleServerConfigReader localServer;
		
		public CloudSyncService(
			CloudAuthClient authClient, Gardalor.ConfigProviding.ISingleServerConfigReader localServer)
		{
			this.authClient = authClient;
			this.localServer = localServer;
		}

		public async Task SynchronizeAsync(
			CommonConfig config,
			CloudSettings cloudSettings,
			CancellationToken cancellationToken)
		{
			IEnumerable<SecServer> secServers = config.Servers;
			// The first server is treated as the main server, and First throws if the config lists
			// no servers.
			SecServer secServer = secServers.First();
			CommonConfig? fullConfig = await CloudSyncService.FetchConfigAsync(secServer, config, localServer);
			if (fullConfig == null)
				return;

			CloudSettings localSettings = config.CloudSettings;
			// The cloud record is deleted only when the user disconnected locally while the passed
			// cloud settings still show a connection; the next check then ends the method, since
			// the local side is disconnected.
			if (!localSettings.IsConnected && cloudSettings.IsConnected && localSettings.IsCloudManuallyDisconnected)
				await this.NotifyDisconnectAsync(cloudSettings);
			if (!localSettings.IsConnected)
				return;

			while (!cancellationToken.IsCancellationRequested)
			{
				// Credentials and system information are rebuilt from the fetched config on every
				// attempt.
				CloudAccountCredentials cloudAccountCredentials = fullConfig.CloudSettings.CloudAccountCredentials;
				SystemInformation systemInformation = CloudSyncService.CreateSystemInformation(secServer, fullConfig);
				if (await this.SendSystemInfoAsync(cloudAccountCredentials, systemInformation))
					break;
				// Cancellation during the wait makes Task.Delay throw OperationCanceledException
				// instead of leaving the loop quietly.
				await Task.Delay(10000, cancellationToken);
			}
		}

		private async Task NotifyDisconnectAsync(
			CloudSettings cloudSettings)
		{
			CloudAccountCredentials cloudAccountCredentials = cloudSettings.CloudAccountCredentials;
			await this.authClient.DeleteSystemAsync(cloudAccountCredentials, cloudSettings.PeerToPeerSettings.SystemId, CancellationToken.None);
		}

		private static async Task<CommonConfig?> FetchConfigAsync(
			SecServer server,
			CommonConfig config, Gardalor.ConfigProviding.ISingleServerConfigReader localServer)
		{
			ServerUrls serverUrls = server.GetServerUrls(NetworkProtocol.Https);
			string superUser = config.SuperUser;
			string superPass = config.SuperPass;
			AuthInfo authInfo = AuthInfo.CreateFromStrings(superUser, superPass);
			ConfigProviderRequestSender sender = new ConfigProviderRequestSender(serverUrls, authInfo, localServer);
			Guid guid = await TaskLauncher.RunLongRunningTaskAsync(new Func<Guid>(sender.GetStorageId));
			Guid id = server.Id;
			// On a mismatch this returns null, and the caller stops without syncing.
			if (!id.Equals(guid))
				return null;

			return await TaskLauncher.RunLongRunningTaskAsync(new Func<CommonConfig>(sender.GetFullConfig));
		}

		private async Task<bool> SendSystemInfoAsync(
			CloudAccountCredentials credentials,
			SystemInformation systemInfo)
		{
			CloudResponse response = await this.authClient.UpdateSystemServersAsync(credentials, systemInfo);
			// Only HTTP 200 counts as success; any other status is logged and returns false, so
			// SynchronizeAsync retries.
			if (response.Status == HttpStatusCode.OK)
			{
				FeatureFlags.CloudIntegration.Info("Sending system information process done successfully");
				return true;
			}
			FeatureFlags.CloudIntegration.Error("Error during sending update system information");
			return false;
		}

		private static SystemInformation CreateSystemInformation(
			SecServer mainServer,
			CommonConfig config)
		{
			List<SystemServerInformation> serversInformation = config.Servers.Select(s => new SystemServerInformation()
			{
				Name = s.Name,
				ServerGuid = s.Id,
				IsMainServer = s.Id == mainServer.Id
			}).ToList();
			return new SystemInformation()
			{
				SystemId = config.CloudSettings.PeerToPeerSettings.SystemId,
				ServersInformation = serversInformation
			};
		}
	}
}
