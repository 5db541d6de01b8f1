using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class UserGroupChangedRightsEvent
    {
        public UserGroupChangedRightsEvent()
        {
        }

        public UserGroupChangedRightsEvent(object clientInfo, object name)
        {
            ClientInfo = clientInfo;
            Name = name;
        }

        public object ClientInfo { get; set; }
        public object Name { get; set; }

    }
}
