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

        public StartZoomPtzCommand(object speed)
        {
            Speed = speed;
        }

        public object Speed { get; set; }

    }
}
