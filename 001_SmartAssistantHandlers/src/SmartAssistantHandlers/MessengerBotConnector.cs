/*
 * Keeps a SignalR hub connection between this server and a bot service, sends notifications,
 * frames, server info, configuration and monitoring events through one hub proxy, and hands each
 * incoming "ProcessRequest" call to a processor chosen by the router. StartSession must run before
 * any send method, because it creates both the connection and the proxy they use. The connection's
 * Closed handler restarts it after a random delay. Reconnected, and any state change to Connected,
 * raise Ready. StopSession detaches the Closed handler first, so a deliberate stop does not set
 * off that restart.
 */
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.MessengerBotIntegrationDTO;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using EventAttachments;
using MessengerBotCommon;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace SmartAssistantHandlers
{
    internal class MessengerBotConnector : IMessengerBotClient, IBotComponent
    {
        private readonly Gardalor.ConfigProviding.ISingleServerConfigReader _singleServerConfigReader;
        private readonly BotUrlProvider _botUrlProvider;
        private readonly IProxyResolver _proxyResolver;
        private readonly IMessengerBotRouter _requestProcessorProvider;
        /// <summary>
        /// Collects the failures of the restart attempts made in _hubConnection_Closed.
        /// </summary>
        private readonly ConnectionWatchdog _connectionEstablishingErrorCounter;

        private HubConnection _hubConnection;
        private IHubProxy _messengerBotHubProxy;

        public event Action Ready;

        public bool IsConnected { get { return _hubConnection != null && _hubConnection.State == ConnectionState.Connected; } }

        private readonly ErrorLogger _logger = ErrorReporter.GetLogger("MessengerBotService");

        public MessengerBotConnector(
            Gardalor.ConfigProviding.ISingleServerConfigReader singleServerConfigReader,
            BotUrlProvider botUrlProvider,
            IProxyResolver proxyResolver,
            IMessengerBotRouter requestProcessorProvider)
        {
            if (singleServerConfigReader == null)
                throw new ArgumentNullException(nameof(singleServerConfigReader));

            _singleServerConfigReader = singleServerConfigReader;

            _botUrlProvider = botUrlProvider;
            _proxyResolver = proxyResolver;
            _requestProcessorProvider = requestProcessorProvider;

            // 10 * 60 * 1000 = 600,000 ms, which is ten minutes, handed to the watchdog along with
            // the logger's error action.
            var timeoutWaitTimeInMilliseconds = 10 * 60 * 1000;

            _connectionEstablishingErrorCounter = new ConnectionWatchdog(
                _logger.GetErrorAction(),
                timeoutWaitTimeInMilliseconds,
                false);
        }

        public async Task StartSession()
        {
            // Calling StartSession again on a live connection stops the old one before a new
            // connection replaces it.
            if (IsConnected)
                await StopSession();

            var serverId = _singleServerConfigReader.TryGetServerId();
            var serverConfig = _singleServerConfigReader.TryGetSingleServerConfig().Config;

            var botSettings = serverConfig.BotServiceSettings;
            // These headers go out with every connection attempt. The second key comes from
            // nameof, so it is the literal "SystemToken".
            var headers = new Dictionary<string, string>
            { 
                { "ServerId", serverId.ToString() },
                { nameof(botSettings.SystemToken), botSettings.SystemToken.ToString() },
            };

            _hubConnection = new HubConnection(_botUrlProvider.GetHubConnectionAddress(), headers);

            var user = botSettings.CompanyAccount.UserName;
            var pass = botSettings.CompanyAccount.PasswordHash;
            var authString = AuthHeaderBuilder.GetBasicAuthString(user, pass);

            // Basic authorization is built from the company account's user name and stored
            // password hash, not from a plain password.
            _hubConnection.Headers.Add("Authorization", authString);
            _hubConnection.Proxy = _proxyResolver.GetProxy(botSettings.ProxySettings);

            // The SignalR client needs hub proxies and their handlers in place before Start, so
            // this all happens before the connection is started.
            _messengerBotHubProxy = _hubConnection.CreateHubProxy("VideoSurveillanceServerCommunicationHub");
            _messengerBotHubProxy.On<MessengerRequest>("ProcessRequest", ProcessRequest);

            _hubConnection.Closed += _hubConnection_Closed;
            // Ready is raised both here and on any state change to Connected, so it can fire on
            // the first connect and again on each reconnection.
            _hubConnection.Reconnected += OnBotServiceConnected;
            _hubConnection.StateChanged += _hubConnection_StateChanged;

            // If Start fails, the exception reaches the caller. Only closes that happen after a
            // connection existed go through the delayed restart.
            await _hubConnection.Start();

            var token = botSettings.SystemToken;
            var message = "%%% Bot service integration running.";
            Console.WriteLine(message);
            ErrorReporter.GetInstance().LogInformation($"{message} System token {token}");
        }

        public async Task StopSession()
        {
            // The handler is removed first so that the Stop below does not schedule a reconnect.
            // This method requires StartSession to have created _hubConnection.
            _hubConnection.Closed -= _hubConnection_Closed;
            await TaskLauncher.RunLongRunningTaskAsync(StopConnection, "Exception during task execution");
        }

        public async Task RemoveServer(Guid systemToken)
        {
            // Unlike the other send methods, which let Invoke exceptions reach their callers, this
            // one logs a failed delete and carries on.
            try
            {
                await _messengerBotHubProxy.Invoke("DeleteSystem", systemToken);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Error occured while deleting system {systemToken} from bot service");
            }
        }

        public async Task SendNotification(Notification notification)
        {
            await _messengerBotHubProxy.Invoke("SendMessage", notification);
        }

        public async Task SendFrame(FrameWithSystemToken frame)
        {
            await _messengerBotHubProxy.Invoke("PostFrame", frame);
        }

        public async Task SendServerInfo(ServerInfoResponse response)
        {
            await _messengerBotHubProxy.Invoke("PostServerInfo", response);
        }

        public async Task<bool> ApplyConfig(CommonConfig commonConfig)
        {
            var configWithSystemToken = new ConfigWithSystemToken
            {
                SystemToken = commonConfig.BotServiceSettings.SystemToken,
                Config = ConfigExtensions.ToMessengerCommonConfig(commonConfig)
            };
            // The hub's bool answer to "UpdateConfig" is returned as is, wrapped together with the
            // settings' system token.
            return await _messengerBotHubProxy.Invoke<bool>("UpdateConfig", configWithSystemToken);
        }

        public async Task SendMonitoringEvent(SystemMonitoringEvent systemMonitoringEvent)
        {
            await _messengerBotHubProxy.Invoke("PostSystemEvent", systemMonitoringEvent);
        }

        /// <summary>
        /// Runs as a SignalR callback through async void, so every exception is caught and logged
        /// here rather than left to escape the method.
        /// </summary>
        private async void ProcessRequest(MessengerRequest request)
        {
            try
            {
                var parameters = GetParametersAsString(request.Parameters);
                _logger.LogInformation($"MessengerBotService, request {request.Type} with parameters: {parameters} received");

                // The processor is chosen by request type, and this connector is passed to it
                // along with the type.
                var requestProcessor = _requestProcessorProvider.GetRequestProcessor(request.Type, this);
                await requestProcessor.ProcessRequest(request);
                _logger.LogInformation($"MessengerBotService, request {request.Type} with parameters: {parameters} processed successfully");
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.Message);
            }
        }

        private async void _hubConnection_Closed()
        {
            try
            {
                // A random wait of 5 to 15 seconds before restarting keeps the restart attempts
                // from firing at a fixed interval.
                await Task.Delay(RandomHelper.GetRandomNumber(5000, 15000));
                await _hubConnection.Start();
            }
            catch (Exception exception)
            {
                _connectionEstablishingErrorCounter.HandleError("Reconnection", exception, "Error occured while trying to re-establish connection to bot service.", false);
            }
        }

        private void _hubConnection_StateChanged(StateChange stateChange)
        {
            // Only the transition into Connected counts. Connecting, Reconnecting and Disconnected
            // are ignored.
            if (stateChange.NewState != ConnectionState.Connected)
                return;

            OnBotServiceConnected();
        }

        private void OnBotServiceConnected()
        {
            Ready?.Invoke();
        }

        /// <summary>
        /// Used only for the log lines above. For a request on channel 3 it yields "ChannelId 3",
        /// then "FrameTime …", each on its own line.
        /// </summary>
        private string GetParametersAsString(MessengerRequestParameters parameters)
        {
            var builder = new StringBuilder();
            builder.AppendLine($"ChannelId {parameters.ChannelId}");
            builder.AppendLine($"FrameTime {parameters.FrameTime}");
            return builder.ToString();
        }

        private void StopConnection()
        {
            // Stop is a blocking call, so StopSession runs it through TaskLauncher as a
            // long-running task and awaits that task.
            _hubConnection.Stop();
        }
    }
}
