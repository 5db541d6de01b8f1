using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class CommonConfigApplyEvent
    {
        public CommonConfigApplyEvent()
        {
        }

        public CommonConfigApplyEvent(object clientInfo)
        {
            ClientInfo = clientInfo;
        }

        public object ClientInfo { get; set; }

    }
}
