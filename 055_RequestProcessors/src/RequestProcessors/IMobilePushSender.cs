/*
 * Sends a batch of mobile push messages at once.
 */
using Logging;

namespace RequestProcessors
{
    public interface IMobilePushSender : IAnalyticsLifecycle
    {
        void SendPushMessages(System.Collections.Generic.IEnumerable<Gardalor.MobilePush.MobilePushRunnableMessage> messages);
    }
}
