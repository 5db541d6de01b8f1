using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class CommonConfigApplyEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public CommonConfigApplyEvent()
        {
        }

        public CommonConfigApplyEvent(dynamic clientInfo)
        {
            ClientInfo = clientInfo;
        }

        public dynamic ClientInfo { get; set; }

    }
}
