using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class EnableRecAction : IAction
    {
        public void Initialize(IActionHost host)
        {
            Host = host;
        }

        public IActionHost Host { get; private set; }

        public bool IsConfigurated => true;

        public string Description => "EnableRecAction";

        public bool IsChannelIndependent => false;

        public EnableRecAction()
        {
        }

        public EnableRecAction(dynamic scenario)
        {
            Scenario = scenario;
        }

        public dynamic Scenario { get; set; }

        public int TimeInterval { get; set; }
    }
}
