using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class ScenarioConditionComparison
    {
        public static dynamic Equal { get; set; }
    }
}
