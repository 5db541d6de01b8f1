using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class UserScenario
    {
        // <gen>
        public Guid Id { get; set; }
        public dynamic ScenarioActions { get; set; }
        public string Name { get; set; }
        // </gen>
    }
}
