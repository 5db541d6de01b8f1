/*
 * A disposable event subscription client, configured from a command context, that subscribes and
 * unsubscribes events asynchronously by command.
 */
using Logging;
using ServerCore;

namespace RequestProcessors
{
    [BuildMode(BuildModeAttribute.Mode.DEBUG)]
    internal interface IEventSubscriptionClient : IAnalyticsLifecycle, System.IDisposable
    {
        void ConfigureSubscription(CommandContext context);
        System.Threading.Tasks.Task SubscribeEventsAsync(Gardalor.Network.WebSockets.Dto.SubscribeEventsCommand command);
        System.Threading.Tasks.Task UnsubscribeEventsAsync(Gardalor.Network.WebSockets.Dto.UnsubscribeEventsCommand command);
    }
}
