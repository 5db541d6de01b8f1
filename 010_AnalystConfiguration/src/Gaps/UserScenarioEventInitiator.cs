using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]

    public class UserScenarioEventInitiator
    {
        public UserScenarioEventInitiator()
        {
        }

        public UserScenarioEventInitiator(dynamic channelId, dynamic userGuid, dynamic userName, dynamic userExternalSystemId, dynamic userExternalDisplayName)
        {
            ChannelId = channelId;
            UserGuid = userGuid;
            UserName = userName;
            UserExternalSystemId = userExternalSystemId;
            UserExternalDisplayName = userExternalDisplayName;
        }

        public dynamic ChannelId { get; set; }
        public dynamic UserGuid { get; set; }
        public dynamic UserName { get; set; }
        public dynamic UserExternalSystemId { get; set; }
        public dynamic UserExternalDisplayName { get; set; }

    }
}
