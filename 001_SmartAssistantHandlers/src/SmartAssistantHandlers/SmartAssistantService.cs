/*
 * Keeps a SignalR hub connection to the messenger bot integration service, hands incoming requests
 * to processors, and pushes configuration and supported request names back to the service.
 * ConnectAsync opens the connection with the server id and session token. A change to the
 * Connected state launches the configuration and capabilities uploads, and each upload restarts a
 * two-minute one-shot timer that disconnects when it fires. A closed connection is started again
 * after a random delay, and server state notifications disconnect. A server config change tears
 * down a live connection and reopens it.
 */
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace SmartAssistantHandlers
{
	/// <summary>
	/// Passes itself to the router as the client, so request processors can answer through
	/// HandleResponse and SendRequestAsync2.
	/// </summary>
	internal class SmartAssistantService : ISmartAssistantClient, EventAttachments.IBotComponent
	{
		private readonly EventAttachments.ErrorLogger errorLogger = ServiceNames.Diagnostics2;

		private readonly EventAttachments.ErrorLogger requestLogger = ServiceNames.RequestProcessorDiagnostics;

		private readonly MessengerBotCommon.BotUrlProvider urlProvider;

		private readonly ISingleServerConfigReader serverConfigReader;

		private readonly ISmartAssistantRouter router;

		private readonly IBotSession session;

		/// <summary>
		/// Lets only one ConnectAsync or DisconnectAsync touch connection, hubProxy and timer at a
		/// time.
		/// </summary>
		private readonly SemaphoreSlim connectionLock = new SemaphoreSlim(1, 1);

		private HubConnection connection;

		private IHubProxy hubProxy;

		/// <summary>
		/// One-shot idle timer: if nothing restarts it within 120000 ms (two minutes), the
		/// connection is disconnected.
		/// </summary>
		private System.Timers.Timer timer;

		public SmartAssistantService(MessengerBotCommon.BotUrlProvider urlProvider, ISingleServerConfigReader serverConfigReader, ISmartAssistantRouter router, ICommonConfigController commonConfigController, MessengerBotCommon.ServerStateNotifier serverStateNotifier, IBotSession session)
		{
			this.urlProvider = urlProvider;
			this.router = router;
			this.session = session;
			this.serverConfigReader = serverConfigReader;
			// Any server state notification only disconnects, whatever the state value is.
			serverStateNotifier.Subscribe(OnServerStateChanged);
			commonConfigController.ConfigOnServerChanged += OnConfigChanged;
		}

		private bool IsConnected
		{
			get
			{
				return connection != null && connection.State == ConnectionState.Connected;
			}
		}

		/// <summary>
		/// Returns without throwing: failures are logged, and the lock is released in finally.
		/// </summary>
		public async Task ConnectAsync()
		{
			string url = urlProvider.GetMessengerBotIntegrationUrl();
			try
			{
				await connectionLock.WaitAsync();
				// A call while already connected only extends the idle timer instead of opening a
				// second connection.
				if (IsConnected)
				{
					RestartTimer();
					return;
				}
				Guid guid = serverConfigReader.TryGetServerId();
				Guid sessionId = session.GetSessionId();
				// The service identifies this server by these two query-string values, read fresh
				// on each connect.
				Dictionary<string, string> queryString = new Dictionary<string, string>
				{
					{ "ServerId", guid.ToString() },
					{ "SystemToken", sessionId.ToString() }
				};
				connection = new HubConnection(url, queryString);
				hubProxy = connection.CreateHubProxy("SmartAssistantCommunicationHub");
				// Incoming "ProcessRequest" calls from the hub are routed to OnProcessRequest.
				hubProxy.On<SmartAssistantRequest>("ProcessRequest", OnProcessRequest);
				connection.Closed += OnClosed;
				connection.Reconnected += OnReconnected;
				connection.StateChanged += OnStateChanged;
				// The state change to Connected during Start raises OnStateChanged, which launches
				// the config and capabilities uploads.
				await connection.Start();
				RestartTimer();
				string text = "%%% Smart assistant service integration running.";
				Console.WriteLine(text);
				MessengerBotCommon.ErrorReporter.GetInstance().Report($"{text} System token {sessionId}");
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Error connecting to service, URL: " + url + " (C7D12E8C-E3A9-4599-BF04-1714E252251B)");
			}
			finally
			{
				connectionLock.Release();
			}
		}

		/// <summary>
		/// Does nothing unless currently connected.
		/// </summary>
		public async Task DisconnectAsync()
		{
			try
			{
				await connectionLock.WaitAsync();
				if (IsConnected)
				{
					StopTimer();
					// The handlers are detached before Dispose, so this deliberate close does not
					// trigger the delayed restart in OnClosed.
					connection.Closed -= OnClosed;
					connection.Reconnected -= OnReconnected;
					connection.StateChanged -= OnStateChanged;
					connection.Dispose();
				}
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Error breaking connections with service (7A0168BA-A5EF-4574-80A6-A2BC4EDBE78D)");
			}
			finally
			{
				connectionLock.Release();
			}
		}

		public async Task HandleResponse(MessengerBotIntegration.SmartAssistant.Types.ServerResponse response)
		{
			StringValueAttribute descriptor = EnumExtensions.GetStringValue(MessengerBotIntegration.SmartAssistant.SmartAssistantMethod.PostServerResponse);
			// The response goes over as a JSON string, while SendRequestAsync2 passes its
			// parameter unserialized to Invoke.
			string parameter = JsonConvert.SerializeObject(response);
			await hubProxy.Invoke(descriptor.StringValue, parameter);
		}

		public async Task SendRequestAsync2<TParameter>(MessengerBotIntegration.SmartAssistant.SmartAssistantMethod smartAssistantMethod, TParameter parameter)
		{
			// The hub method name is the string value attached to the enum member.
			StringValueAttribute descriptor = EnumExtensions.GetStringValue(smartAssistantMethod);
			await hubProxy.Invoke(descriptor.StringValue, parameter);
		}

		/// <summary>
		/// Runs as an async void hub callback, so every exception has to be caught and logged here.
		/// </summary>
		private async void OnProcessRequest(SmartAssistantRequest request)
		{
			try
			{
				requestLogger.LogDebug("SmartAssistantService, request " + request.Type + " received");
				IInitializable processor = router.GetRequestProcessor(request, this);
				// Processor initialization runs on the thread pool, and this awaits it so the
				// success log comes after completion.
				await Task.Run(async () => await processor.InitializeAsync());
				requestLogger.LogDebug("SmartAssistantService, request " + request.Type + "  processed successfully");
			}
			catch (Exception ex)
			{
				requestLogger.LogError(ex, "Error processing request " + request.Type + ". (DC677C9D-6AEE-4C54-812C-4596914C63DC)");
			}
		}

		private async void OnClosed()
		{
			string url = urlProvider.GetMessengerBotIntegrationUrl();
			try
			{
				// Waits a random 5 to 15 seconds before restarting the same connection object.
				await Task.Delay(RandomHelper.GetRandomNumber(5000, 15000));
				await connection.Start();
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Error connecting to service, URL: " + url + " (C7D12E8C-E3A9-4599-BF04-1714E252251B)");
			}
		}

		/// <summary>
		/// Acts only on a live connection. Disconnect and connect each take the lock separately, so
		/// another call may run between them.
		/// </summary>
		private async Task ReconnectAsync()
		{
			try
			{
				if (IsConnected)
				{
					await DisconnectAsync();
					await ConnectAsync();
				}
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Error with reconnecting to the service.(E2260F4A-976B-497A-862F-B50892BEF3D7)");
			}
		}

		/// <summary>
		/// Fires the two uploads as independent background tasks. Neither waits for the other.
		/// </summary>
		private void OnReconnected()
		{
			TaskLauncher.LaunchTask(UpdateConfigurationAsync, "Exception during task execution");
			TaskLauncher.LaunchTask(UpdateCapabilitiesAsync, "Exception during task execution");
		}

		private async Task UpdateConfigurationAsync()
		{
			try
			{
				if (!IsConnected)
				{
					return;
				}
				// A successful state change to Connected counts as activity, so the idle countdown
				// starts over.
				RestartTimer();
				session.Refresh();
				CommonConfig config = session.GetConfig();
				int attempts = 0;
				bool sent;
				// Because the loop continues while attempts <= 3, a send that keeps returning
				// false is tried four times in all.
				do
				{
					sent = await SendConfigurationAsync(config);
					attempts++;
				}
				while (!sent && attempts <= 3);
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Could not update the service configuration (DD158FC0-CBEA-4E73-9230-F5460A0664DD)");
			}
		}

		private async Task UpdateCapabilitiesAsync()
		{
			try
			{
				if (!IsConnected)
				{
					return;
				}
				RestartTimer();
				int attempts = 0;
				bool sent;
				// This loop stops at attempts < 3, so it makes at most three sends.
				do
				{
					sent = await SendSupportedCommandsAsync();
					attempts++;
				}
				while (!sent && attempts < 3);
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Unable to update compatibility information on the service (C6BF8CDB-A72E-4B35-ADC9-AF358B5BA06F)");
			}
		}

		/// <summary>
		/// Returns the hub's boolean answer. An exception is logged and turned into false, which
		/// makes the caller's loop retry.
		/// </summary>
		private async Task<bool> SendConfigurationAsync(CommonConfig config)
		{
			try
			{
				MessengerBotIntegration.SmartAssistant.Types.PluginsConfiguration pluginsConfiguration = PluginConfigurationFactory.CreatePluginConfiguration(config);
				Guid systemToken = session.GetSessionId();
				// The config is sent twice: converted to the messenger form with the session
				// token, and as plugin configuration in a second argument.
				ConfigWithSystemToken parameter = new ConfigWithSystemToken
				{
					SystemToken = systemToken,
					Config = ConfigExtensions.ToMessengerCommonConfig(config)
				};
				StringValueAttribute requestDescriptor = EnumExtensions.GetStringValue(MessengerBotIntegration.SmartAssistant.SmartAssistantMethod.UpdateConfigs);
				return await hubProxy.Invoke<bool>(requestDescriptor.StringValue, parameter, pluginsConfiguration);
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Error sending configuration (95A4C447-6EA3-4DEE-9072-EA5D464E6B47)");
			}
			return false;
		}

		private async Task<bool> SendSupportedCommandsAsync()
		{
			try
			{
				Guid systemToken = session.GetSessionId();
				// The request names sent here tell the service which request types this server
				// handles.
				List<string> capabilities = ArchiveFragmentRequestNames.GetRequestNames();
				StringValueAttribute requestDescriptor = EnumExtensions.GetStringValue(MessengerBotIntegration.SmartAssistant.SmartAssistantMethod.UpdateServerCapabilities);
				return await hubProxy.Invoke<bool>(requestDescriptor.StringValue, systemToken, capabilities);
			}
			catch (Exception ex)
			{
				errorLogger.LogError(ex, "Error sending supported commands");
			}
			return false;
		}

		/// <summary>
		/// Only the Connected state matters. Both a fresh start and an automatic reconnect pass
		/// through it.
		/// </summary>
		private void OnStateChanged(StateChange change)
		{
			if (change.NewState == ConnectionState.Connected)
			{
				OnReconnected();
			}
		}

		/// <summary>
		/// Creates the timer on first use. Stop followed by Start resets the countdown to a full
		/// two minutes.
		/// </summary>
		private void RestartTimer()
		{
			if (timer == null)
			{
				timer = new System.Timers.Timer(120000.0);
				timer.Enabled = false;
				timer.AutoReset = false;
				timer.Elapsed += OnTimerElapsed;
			}
			timer.Stop();
			timer.Start();
		}

		/// <summary>
		/// Disposes the timer and clears the field, so the next RestartTimer builds a new one.
		/// </summary>
		private void StopTimer()
		{
			if (timer != null)
			{
				timer.Elapsed -= OnTimerElapsed;
				timer.Stop();
				timer.Dispose();
				timer = null;
			}
		}

		/// <summary>
		/// Runs DisconnectAsync in the background, since the timer thread cannot await it.
		/// </summary>
		private void OnTimerElapsed(object sender, ElapsedEventArgs e)
		{
			TaskLauncher.LaunchTask(DisconnectAsync, "Exception during task execution");
		}

		private async void OnServerStateChanged(int state)
		{
			await DisconnectAsync();
		}

		/// <summary>
		/// A server config change cycles a live connection so that the next connect reads the
		/// current server id and session token.
		/// </summary>
		private async void OnConfigChanged()
		{
			await ReconnectAsync();
		}
	}
}
