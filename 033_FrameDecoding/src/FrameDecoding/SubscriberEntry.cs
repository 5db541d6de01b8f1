/*
 * Pairs a subscriber with its frame consumer and rate limiter. None of the references can be
 * reassigned after construction. MergeSubscribers reads the consumer's QueueLength and the
 * subscriber's DecodingParams.
 */
using Contracts;

namespace FrameDecoding
{
    /// <summary>
    ///     Подписчик на декодированные кадры
    /// </summary>
    internal class SubscriberEntry
    {
        public readonly DecoderSubscriber Subscriber;
        public readonly IFrameConsumer FrameCounter;
        public readonly FrameRateLimiter Limiter;

        public SubscriberEntry(DecoderSubscriber subscriber, IFrameConsumer frameCounter, FrameRateLimiter limiter)
        {
            Subscriber = subscriber;
            FrameCounter = frameCounter;
            Limiter = limiter;
        }
    }
}
