using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]

    public class UserScenarioEventInitiator : Gardalor.RealTimeFrameProviding.EventInitiator
    {
        public UserScenarioEventInitiator() : base(Gardalor.RealTimeFrameProviding.EventInitiatorTypes.UserScenario, Guid.Empty)
        {
        }

        public UserScenarioEventInitiator(Guid channelId, Guid userGuid, string userName, dynamic userExternalSystemId, dynamic userExternalDisplayName)
            : base(Gardalor.RealTimeFrameProviding.EventInitiatorTypes.UserScenario, userGuid)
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


        /// <summary>The user who ran the scenario, and the scenario (UserName holds the scenario name).</summary>
        public override Gardalor.Common.TextCollection GetDescription(Gardalor.RealTimeFrameProviding.IToStringConverter converter)
        {
            return new Gardalor.Common.TextCollection(Convert.ToString(UserName));
        }
    }
}
