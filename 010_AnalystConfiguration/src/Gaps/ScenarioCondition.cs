using System;
namespace Gardalor.Scenario
{
    [Serializable]

    public class ScenarioCondition
    {
        // <gen>
        public object FieldOrderNum { get; set; }
        public object Comparison { get; set; }
        public Value Value { get; set; }
        // </gen>
    }
}
