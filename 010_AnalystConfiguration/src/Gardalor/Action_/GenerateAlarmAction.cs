using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class GenerateAlarmAction : IAction
    {
        public void Initialize(IActionHost host)
        {
            Host = host;
        }

        public IActionHost Host { get; private set; }

        public bool IsConfigurated => true;

        public string Description => "GenerateAlarmAction";

        public bool IsChannelIndependent => false;

    }
}
