/*
 * Digital-inputs helper for the Modbus alarm stream; it passes each polled list of channel
 * statuses straight to the base class's current-input tracking.
 */
using System;
using System.Collections.Generic;
using Basic.Device.Alarm.DigitalInputs;

namespace Mp4Boxes
{
    internal class ModbusDigitalInputsHelper : DigitalInputsHelperBase<List<ChannelStatus>>
    {
        public ModbusDigitalInputsHelper(Action<int, int> stateChanged) : base(stateChanged)
        {
        }

        protected override void _ProcessDigitalInputsData(List<ChannelStatus> data)
        {
            AddCurrentDigitalInputs(data);
        }
    }
}
