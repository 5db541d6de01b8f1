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

        public ZoomPtzCommand(object zoomValue)
        {
            ZoomValue = zoomValue;
        }

        public object ZoomValue { get; set; }

    }
}
