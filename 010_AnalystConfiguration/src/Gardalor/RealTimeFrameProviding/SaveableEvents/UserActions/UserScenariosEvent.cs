using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]

    public class UserScenariosEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public dynamic UserScenario { get; set; }
        public dynamic UserInitiator { get; set; }
    }
}
