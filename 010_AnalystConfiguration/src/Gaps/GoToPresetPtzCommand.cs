using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class GoToPresetPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public GoToPresetPtzCommand()
        {
        }

        public GoToPresetPtzCommand(object index)
        {
            Index = index;
        }

        public object Index { get; set; }

    }
}
