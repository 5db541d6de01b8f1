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

        public UserScenarioStatusResponse(object sended)
        {
            Sended = sended;
        }

        public object Sended { get; set; }

    }
}
