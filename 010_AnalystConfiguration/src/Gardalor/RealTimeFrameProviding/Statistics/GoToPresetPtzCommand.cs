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

        public GoToPresetPtzCommand(dynamic index)
        {
            Index = index;
        }

        public dynamic Index { get; set; }

    }
}
