using System;
namespace Gardalor.Scenario
{
    [Serializable]

    public class ScenarioCondition
    {
        // <gen>
        public dynamic FieldOrderNum { get; set; }
        public dynamic Comparison { get; set; }
        public object Value { get; set; }
        // </gen>
    }
}
