/*
 * Accepts frame references, reports the pending count and per-subscriber info and status, and
 * raises an event when a subscriber's stream changes.
 */
namespace FrameDecoding
{
    public interface IFrameQueue
    {
        event SubscriberStreamChangedHandler ChannelStreamChanged;

        /// <summary>
        /// Dispose is a plain method, not IDisposable, so a variable typed as IFrameQueue cannot be
        /// used in a using statement.
        /// </summary>
        void Dispose();

        void Write(Gardalor.RealTimeFrameProviding.FrameRef p0);

        int GetPendingCount();

        Contracts.DecodedAsyncDistributor GetSubscriberInfo(Contracts.DecoderSubscriber p0);

        Contracts.FrameChannel GetSubscriberStatus(Contracts.DecoderSubscriber p0);
    }
}
