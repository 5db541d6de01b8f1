using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class ScenarioConditionComparison
    {
        // <gen>
        public static object Equal { get; set; }
        // </gen>
    }
}
