using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class EnableRecAction
    {
        public EnableRecAction()
        {
        }

        public EnableRecAction(object scenario)
        {
            Scenario = scenario;
        }

        public object Scenario { get; set; }

        // <gen>
        public int TimeInterval { get; set; }
        // </gen>
    }
}
