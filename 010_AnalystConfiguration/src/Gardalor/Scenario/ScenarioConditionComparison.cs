using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class ScenarioConditionComparison
    {
        // <gen>
        public static dynamic Equal { get; set; }
        // </gen>
    }
}
