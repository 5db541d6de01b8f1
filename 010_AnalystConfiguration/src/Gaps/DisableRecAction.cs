using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class DisableRecAction
    {
        public DisableRecAction()
        {
        }

        public DisableRecAction(object scenario)
        {
            Scenario = scenario;
        }

        public object Scenario { get; set; }

    }
}
