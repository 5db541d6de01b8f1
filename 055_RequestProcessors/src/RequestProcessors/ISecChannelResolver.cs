/*
 * Resolves a SecChannel config entry to an analyser.
 */
using Logging;
using ServerCore;

namespace RequestProcessors
{
    public interface ISecChannelResolver : IAnalyticsLifecycle
    {
        AnalyserBase ResolveSecChannel(Gardalor.Config.SecChannel secChannel);
    }
}
