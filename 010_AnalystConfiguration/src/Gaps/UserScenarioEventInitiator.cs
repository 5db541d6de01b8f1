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

        public UserScenarioEventInitiator(object channelId, object userGuid, object userName, object userExternalSystemId, object userExternalDisplayName)
        {
            ChannelId = channelId;
            UserGuid = userGuid;
            UserName = userName;
            UserExternalSystemId = userExternalSystemId;
            UserExternalDisplayName = userExternalDisplayName;
        }

        public object ChannelId { get; set; }
        public object UserGuid { get; set; }
        public object UserName { get; set; }
        public object UserExternalSystemId { get; set; }
        public object UserExternalDisplayName { get; set; }

    }
}
