using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class UserScenario
    {
        // <gen>
        public Guid Id { get; set; }
        public object ScenarioActions { get; set; }
        // </gen>
    }
}
