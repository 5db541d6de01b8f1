/*
 * Creates stream sessions, either for a subscription and a raw frame provider or for a reader key,
 * and closes them by key.
 */
namespace FrameDecoding
{
    internal interface ISessionFactory
    {
        IStreamSession CreateSession(SubscriptionParameters p0, Gardalor.RealTimeFrameProviding.IRawFramesProvider p1);

        IStreamSession CreateSessionForRequest(ChannelReaderKey p0);

        void CloseSession(ChannelReaderKey p0);
    }
}
