/*
 * Dispatches a channel's core event in a given format, returning a bool and giving the response
 * through an out parameter.
 */
using Gardalor.ClientServer.WebSockets;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    internal interface IEventDispatcher : IAnalyticsLifecycle
    {
        bool TryDispatchEvent(System.Guid channelId, CommandType commandType, Gardalor.RealTimeFrameProviding.CoreEvent coreEvent, Gardalor.Network.WebSockets.Dto.EventFormat eventFormat, out CommandResponse response);
    }
}
