/*
 * Forwards channel status changes from the server event bus to the messenger bot as monitoring
 * events. Start reads the system token from config and then subscribes; Stop and Dispose
 * unsubscribe. Each matching event is sent only while the bot client is connected, and send
 * failures are logged rather than thrown.
 */
using System;
using System.Threading.Tasks;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.SelfDiagnostics.Issues;
using EventAttachments;
using IEventBus = MessengerBotCommon.IEventBus;

namespace SmartAssistantHandlers
{
    internal class SystemEventMonitor : IBackgroundService, IBotComponent, IDisposable
    {
        private readonly IMessengerBotClient botClient;
        private readonly IEventBus eventBus;
        private readonly ISingleServerConfigReader configReader;
        private Guid systemToken;
        private readonly ErrorLogger logger = MessengerBotCommon.ErrorReporter.GetLogger("MessengerChannelsMonitoring");

        public SystemEventMonitor(IMessengerBotClient client, IEventBus bus, ISingleServerConfigReader reader)
        {
            botClient = client;
            eventBus = bus;
            configReader = reader;
        }

        public void Start()
        {
            // The token is stored before subscribing, so no handler call can see it unset.
            var config = configReader.TryGetSingleServerConfig().Config;
            systemToken = config.BotServiceSettings.SystemToken;
            eventBus.Subscribe(new MessengerBotCommon.SystemEventHandler(OnSystemEvent));
        }

        public void Stop()
        {
            // A new delegate wrapping the same method is passed. .NET delegates compare equal by
            // target and method, so this removes the handler added in Start if the bus matches
            // handlers by equality.
            eventBus.Unsubscribe(new MessengerBotCommon.SystemEventHandler(OnSystemEvent));
        }

        public void Dispose()
        {
            Stop();
        }

#pragma warning disable AsyncFixer02 // long-running or blocking operations inside an async method
        /// <summary>
        /// Events other than ChannelStatusChanged are ignored.
        /// </summary>
        private async void OnSystemEvent(MessengerBotCommon.SystemEventArgs eventArgs)
        {
            if (eventArgs.IssueCode == IssueCode.ChannelStatusChanged)
            {
                await SendChannelStatusChangedAsync(eventArgs, systemToken);
            }
        }
#pragma warning restore AsyncFixer02 // long-running or blocking operations inside an async method

        private async Task SendChannelStatusChangedAsync(MessengerBotCommon.SystemEventArgs eventSource, Guid token)
        {
            var systemMonitoringEvent = new SystemMonitoringEvent
            {
                EventSourceId = eventSource.Id,
                EventSourceName = eventSource.Name,
                EventType = SystemMonitoringEventTypes.ChannelStatusChanged,
                LocalTime = DateTime.Now,
                SystemToken = token,
            };

            try
            {
                // While disconnected the event is dropped, not queued or retried.
                if (botClient.IsConnected)
                {
                    await botClient.SendMonitoringEvent(systemMonitoringEvent);
                }
            }
            catch (Exception e)
            {
                // Errors from the send are logged with their message and not rethrown, so they do
                // not escape into the async void handler.
                logger.Error(e, e.Message);
            }
        }
    }
}
