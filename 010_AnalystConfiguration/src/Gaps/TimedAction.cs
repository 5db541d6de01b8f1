using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class TimedAction
    {
        public TimedAction()
        {
        }

        public TimedAction(string channelId, object arg1)
        {
            ChannelId = channelId;
            Arg1 = arg1;
        }

        public string ChannelId { get; set; }
        public object Arg1 { get; set; }

        // <gen>
        public void h45BBkYxMk(object intTimeout) { throw new NotImplementedException(); }
        public void Bf8BErETFf() { throw new NotImplementedException(); }
        // </gen>
    }
}
