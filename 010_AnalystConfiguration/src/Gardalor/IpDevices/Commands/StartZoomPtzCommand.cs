using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class StartZoomPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public StartZoomPtzCommand()
        {
        }

        public StartZoomPtzCommand(dynamic speed)
        {
            Speed = speed;
        }

        public dynamic Speed { get; set; }

    }
}
