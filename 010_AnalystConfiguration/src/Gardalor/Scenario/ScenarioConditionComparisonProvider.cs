using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class ScenarioConditionComparisonProvider
    {
        public bool IsComparisonAvailable(Gardalor.Scenario.ScenarioConditionComparison comparison, dynamic fieldDescription) { throw new NotImplementedException(); }
    }
}
