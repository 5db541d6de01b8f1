using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class SetDigitalOutputCommand : Gardalor.RealTimeFrameProviding.ChannelCommand
    {
        public SetDigitalOutputCommand()
        {
        }

        public SetDigitalOutputCommand(int outputIndex, int outputValue)
        {
            OutputIndex = outputIndex;
            OutputValue = outputValue;
        }

        public int OutputIndex { get; set; }
        public int OutputValue { get; set; }

    }
}
