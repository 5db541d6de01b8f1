using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class SetCameraOutputAction : IAction
    {
        public void Initialize(IActionHost host)
        {
            Host = host;
        }

        public IActionHost Host { get; private set; }

        public bool IsConfigurated => true;

        public string Description => "SetCameraOutputAction";

        public bool IsChannelIndependent => false;

        public Int32 PortID { get; set; }
        public Int32 Value { get; set; }
    }
}
