/*
 * Sends a PTZ command to a channel and waits for a raw event of the wanted type in reply.
 */
using System;
using Gardalor.IpDevices.Commands;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using ServerCore;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
    static class RawEventExtensions
    {
        public static T WaitForRawEvent<T>(this RealTimeCameraChannel channel, PtzCommand command) 
            where T : RawEvent
        {
            const int DequeueTimeoutMs = 1000;
            const int WaitTimeoutMs = 5000;

            var queue = new ChannelEventQueue(10, saveOnlyRaw: false);
            var queueId = Guid.NewGuid();
            // The queue is attached before the command runs, so an event raised at once is not
            // missed.
            channel.AttachEventQueue(queueId, queue);
            channel.ExecCommand(command);
            var startTicks = Environment.TickCount;
            var result = default(T);
            // Polls for up to 5 s with 1 s dequeues and skips events of other types; if none
            // arrives in time, the method returns null.
            while (!TimeHelper.HasElapsed(ref startTicks, WaitTimeoutMs))
            {
                var coreEvent = queue.Dequeue(DequeueTimeoutMs);
                var rawEvent = coreEvent?.RawEvent;
                if (!(rawEvent is T)) continue;
                result = rawEvent as T;
                break;
            }
            // The queue is detached both when an event was found and when the wait timed out.
            channel.DetachEventQueue(queueId);
            return result;
        }
    }
}
