using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using System;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>
    /// A bounded queue of frames (each with the frames it depends on) for one sender; when full the
    /// oldest frames are dropped. maxWaitingTime is how long a blocking pop waits, in ms.
    /// </summary>
    public class DependentFrameQueue : DataQueue<FrameRef>
    {
        private readonly int maxWaitingTime;
        private readonly bool popIsBlocked;

        public DependentFrameQueue(int queueCapacity, int maxWaitingTime, bool popIsBlocked = false)
            : base(queueCapacity)
        {
            this.maxWaitingTime = maxWaitingTime;
            this.popIsBlocked = popIsBlocked;
        }

        /// <summary>The next frame: waits up to maxWaitingTime when the queue blocks on pop, else returns null at once when empty.</summary>
        public FrameRef Pop() => popIsBlocked ? Dequeue(maxWaitingTime) : (HasData ? Dequeue(0) : null);
    }
}
