using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class ScenarioAction
    {
        // <gen>
        public Guid OwnerChannelId { get; set; }
        public List<Guid> ChannelIdList { get; set; }
        public dynamic Action { get; set; }
        public int RepeatIntervalMs { get; set; }
        public List<Gardalor.Scenario.ScenarioCondition> Conditions { get; set; }
        // </gen>
    }
}
