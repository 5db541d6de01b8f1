/*
 * Hosts the link to the messenger bot service. Starting subscribes to the client's Ready event,
 * opens the session and starts channel monitoring, and stopping undoes those steps.
 * UpdateConfigAsync compares incoming bot settings with the last stored ones to decide whether to
 * drop the old server registration, restart, start or stop. After each enabled update, and
 * whenever the client raises Ready, the full configuration is fetched from the config provider and
 * pushed to the bot client.
 */
using System;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.MessengerBotIntegrationDTO;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using Gardalor.ConfigProviding;
using Gardalor.ClientServer;
using Gardalor.Network;
using Gardalor.Config;
using Gardalor.ConfigProviding.Requests;
using EventAttachments;
using MessengerBotCommon;


namespace SmartAssistantHandlers
{
	internal class BotServiceHost : AppServices.IBotService, IBotComponent
	{
		private readonly IBackgroundService channelsMonitoring;
		private readonly IMessengerBotClient botServiceConnection;
		private readonly ISingleServerConfigReader singleServerConfigReader;
		/// <summary>
		/// Guards start and stop so repeated calls do nothing; it is set only after every start or
		/// stop step has finished.
		/// </summary>
		private volatile bool isStarted;
		public bool IsConnected
		{
			get
			{
				return botServiceConnection.IsConnected;
			}
		}
		/// <summary>
		/// Starts as default settings, so the first update is compared against them.
		/// </summary>
		private BotServiceSettings currentSettings = new BotServiceSettings();
		public BotServiceHost(IBackgroundService c, IMessengerBotClient g, ISingleServerConfigReader s)
		{
			if (c == null)
			{
				throw new ArgumentNullException("channelsMonitoring");
			}
			if (g == null)
			{
				throw new ArgumentNullException("botServiceConnection");
			}
			if(s == null)
			{
				throw new ArgumentNullException("singleServerConfigReader");
			}
			this.channelsMonitoring = c;
			this.botServiceConnection = g;
			this.singleServerConfigReader = s;
		}
		public async Task StartServiceAsync()
		{
			try
			{
				if (!this.isStarted)
				{
					this.botServiceConnection.Ready += new Action(this.OnBotClientReady);
					await this.botServiceConnection.StartSession();
					this.channelsMonitoring.Start();
					this.isStarted = true;
				}
			}
			catch (Exception ex)
			{
				ErrorLogger log = BotServiceHost.Logger;
				log.LogError(ex, "Error occured while connecting to bot service");
			}
		}
		public async Task StopServiceAsync()
		{
			try
			{
				if (this.isStarted)
				{
					// A new delegate over the same instance method compares equal to the one added
					// in start, so the handler is really removed.
					this.botServiceConnection.Ready -= new Action(this.OnBotClientReady);
					await this.botServiceConnection.StopSession();
					this.channelsMonitoring.Stop();
					this.isStarted = false;
				}
			}
			catch (Exception ex)
			{
				ErrorLogger log = BotServiceHost.Logger;
				log.LogError(ex, "Error occured while disconnecting from bot service");
			}
		}
		public async Task HandleNotificationAsync(Notification c)
		{
			await this.botServiceConnection.SendNotification(c);
		}
		public async Task UpdateConfigAsync(CommonConfig c)
		{
			BotServiceSettings g = c.BotServiceSettings;
			bool s = !g.IsBotServiceIntegrationDisabled;
			// True when the company account differs from the stored one.
			bool v = !object.Equals(this.currentSettings.CompanyAccount, g.CompanyAccount);
			bool x = this.IsSystemTokenChanged(g);
			if (s)
			{
				if (x)
				{
					// The server registered under the old token is removed before reconnecting
					// with the new one.
					await this.RemoveServerAsync(this.currentSettings.SystemToken);
					await this.RestartServiceAsync();
				}
				else
				{
					// An account change alone forces a reconnect; an unchanged token and account
					// only refresh the settings, after starting the service again if it was turned off.
					if (v)
					{
						await this.RestartServiceAsync();
					}
					else if (this.currentSettings.IsBotServiceIntegrationDisabled)
					{
						await this.StartServiceAsync();
					}
				}
				await this.RefreshSettingsAsync();
			}
			else
			{
				if (x)
				{
					await this.RemoveServerAsync(this.currentSettings.SystemToken);
				}
				await this.StopServiceAsync();
			}
			// Stored after every branch, so the next update compares against these settings even
			// when integration is disabled.
			this.currentSettings = g;
		}
		private bool IsSystemTokenChanged(BotServiceSettings c)
		{
			// Current A and new B gives true; current empty and new A gives false, because a first
			// token is not treated as a change; current A and new empty also gives false.
			return (!object.Equals(this.currentSettings.SystemToken, c.SystemToken) && this.currentSettings.SystemToken != Guid.Empty) && c.SystemToken != Guid.Empty;
		}
		private async Task RemoveServerAsync(Guid c)
		{
			await this.botServiceConnection.RemoveServer(c);
		}
		private async Task RestartServiceAsync()
		{
			try
			{
				await this.StopServiceAsync();
				await this.StartServiceAsync();
			}
			catch (Exception ex)
			{
				ErrorLogger log = ErrorReporter.GetLogger("MessengerBotService");
				log.LogError(ex, "Error occured while reconnecting to bot service");
			}
		}
		private async Task RefreshSettingsAsync()
		{
			// Local config and server id supply the HTTP urls and superuser credentials for the
			// config provider request.
			CommonConfig serverConfig = this.singleServerConfigReader.TryGetSingleServerConfig().Config;
			Guid serverId = this.singleServerConfigReader.TryGetServerId();
			NetworkProtocol networkProtocol = NetworkProtocol.Http;
			ServerUrls serverUrls = serverConfig.GetServer(serverId).GetServerUrls(networkProtocol);
			string c = serverConfig.SuperUser;
			string g = serverConfig.SuperPass;
			AuthInfo s = AuthInfo.CreateFromStrings(c, g);
			ConfigProviderRequestSender configProviderRequestSender = new ConfigProviderRequestSender(serverUrls, s, singleServerConfigReader);
			Guid actualConfigId = await TaskLauncher.RunLongRunningTaskAsync(() => configProviderRequestSender.GetStorageId());
			// The fetched configuration is applied only when the provider's storage id matches
			// this server's id.
			if (object.Equals(serverId, actualConfigId))
			{
				CommonConfig config = await TaskLauncher.RunLongRunningTaskAsync(() => configProviderRequestSender.GetFullConfig());
				// Attempts 0 through 3 give up to four ApplyConfig calls, stopping at the first
				// that returns true; if all fail, nothing more happens.
				for (int attempt = 0; attempt <= 3; attempt++)
				{
					if (await this.botServiceConnection.ApplyConfig(config))
					{
						break;
					}
				}
			}
		}
		private void OnBotClientReady()
		{
			// The Ready handler returns void, so the refresh is launched as a separate task rather
			// than awaited.
			TaskLauncher.LaunchTask(new Func<Task>(this.RefreshSettingsAsync), "Exception during task execution");
		}
		private static readonly ErrorLogger Logger = ErrorReporter.GetLogger("MessengerBotService");
	}
}
