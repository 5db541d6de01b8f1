using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]

    public class UserScenariosEvent
    {
        // <gen>
        public object UserScenario { get; set; }
        public object UserInitiator { get; set; }
        // </gen>
    }
}
