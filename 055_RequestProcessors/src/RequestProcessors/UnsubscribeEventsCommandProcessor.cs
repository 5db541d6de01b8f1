/*
 * Handles the unsubscribe-events command registered in its attribute by awaiting the event
 * subscription client's unsubscribe call with the command. It adds no logic of its own and, unlike
 * the subscribe handler, does not override Initialize.
 */
using System.Threading.Tasks;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using ServerCore;

namespace RequestProcessors
{
    // Обработка команды отписки от получения событий с камер
    [CommandHandlerAttribute(CommandType.UnsubscribeEvents)]
    internal class UnsubscribeEventsCommandProcessor : BaseCommandProcessor<UnsubscribeEventsCommand>
    {
        private readonly IEventSubscriptionClient _eventManager;

        public UnsubscribeEventsCommandProcessor(CommandContext connectionController, ClientResponder clientResponder, IEventSubscriptionClient eventManager) : base(connectionController, clientResponder)
        {
            _eventManager = eventManager;
        }

        protected override async Task ProcessCommandAsync(UnsubscribeEventsCommand command)
        {
            await _eventManager.UnsubscribeEventsAsync(command);
        }
    }
}
