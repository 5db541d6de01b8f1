using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class DisableRecAction : IAction
    {
        public void Initialize(IActionHost host)
        {
            Host = host;
        }

        public IActionHost Host { get; private set; }

        public bool IsConfigurated => true;

        public string Description => "DisableRecAction";

        public bool IsChannelIndependent => false;

        public DisableRecAction()
        {
        }

        public DisableRecAction(dynamic scenario)
        {
            Scenario = scenario;
        }

        public dynamic Scenario { get; set; }

    }
}
