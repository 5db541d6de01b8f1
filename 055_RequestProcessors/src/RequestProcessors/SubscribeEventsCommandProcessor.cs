/*
 * Handles the subscribe-events command by passing it to the event subscription client, which does
 * all of the subscription work. Initialize hands that client the connection's command context
 * taken from the base class, and the client configures the subscription from it.
 */
using System.Threading.Tasks;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using ServerCore;

namespace RequestProcessors
{
    // Обработка команды подписки на получение событий с камер
    [CommandHandlerAttribute(CommandType.SubscribeEvents)]
    internal class SubscribeEventsCommandProcessor : BaseCommandProcessor<SubscribeEventsCommand>
    {
        private readonly IEventSubscriptionClient _eventManager;

        public SubscribeEventsCommandProcessor(CommandContext connectionController, ClientResponder clientResponder, IEventSubscriptionClient eventManager) : base(connectionController, clientResponder)
        {
            _eventManager = eventManager;
        }

        public override void Initialize()
        {
            _eventManager.ConfigureSubscription(ConnectionController);
        }

        protected override async Task ProcessCommandAsync(SubscribeEventsCommand command)
        {
            await _eventManager.SubscribeEventsAsync(command);
        }
    }
}
