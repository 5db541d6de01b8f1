using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions
{
    [Serializable]

    public class RunUserScenarioRequest : Gardalor.ClientServer.ServerRequest
    {
        public Guid ChannelId { get; set; }
        public Guid ScenarioId { get; set; }
    }
}
