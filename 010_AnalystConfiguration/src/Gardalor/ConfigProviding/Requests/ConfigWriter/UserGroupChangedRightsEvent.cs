using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class UserGroupChangedRightsEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public UserGroupChangedRightsEvent()
        {
        }

        public UserGroupChangedRightsEvent(dynamic clientInfo, dynamic name)
        {
            ClientInfo = clientInfo;
            Name = name;
        }

        public dynamic ClientInfo { get; set; }
        public dynamic Name { get; set; }

    }
}
