using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class ChannelEventQueue
    {
        public ChannelEventQueue()
        {
        }

        public ChannelEventQueue(int arg0)
        {
            Arg0 = arg0;
        }

        public int Arg0 { get; set; }

        // <gen>
        public void Dispose() { throw new NotImplementedException(); }
        public dynamic Dequeue(int arg0) { throw new NotImplementedException(); }
        // </gen>
    }
}
