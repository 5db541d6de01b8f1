using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]

    public class UserScenarioStatusResponse
    {
        public UserScenarioStatusResponse()
        {
        }

        public UserScenarioStatusResponse(dynamic sended)
        {
            Sended = sended;
        }

        public dynamic Sended { get; set; }

    }
}
