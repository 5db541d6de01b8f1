/*
 * Authorizes channel events: it awaits a session item, checks archive viewing rights per channel,
 * user and auth info, tests whether a channel is authorized, and lists the authorized
 * subscriptions.
 */
using Logging;

namespace RequestProcessors
{
    [BuildMode(BuildModeAttribute.Mode.PROGRAMMING)]
    internal interface IAuthorizedEventSource : IAnalyticsLifecycle, System.IDisposable
    {
        System.Threading.Tasks.Task<ChannelEventItem> GetSessionAsync(System.Threading.CancellationToken cancellationToken);
        bool CanViewArchive(System.Guid channelId, System.Guid userId, Gardalor.AuthInfo authInfo, bool isArchive);
        bool IsAuthorized(System.Guid channelId);
        System.Collections.Generic.IEnumerable<EventSubscription> GetAuthorizedChannels();
    }
}
