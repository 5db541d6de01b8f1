using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class ZoomPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public ZoomPtzCommand()
        {
        }

        public ZoomPtzCommand(dynamic zoomValue)
        {
            ZoomValue = zoomValue;
        }

        public dynamic ZoomValue { get; set; }

    }
}
