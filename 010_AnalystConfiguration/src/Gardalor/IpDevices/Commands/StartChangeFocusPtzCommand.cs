using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class StartChangeFocusPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public StartChangeFocusPtzCommand()
        {
        }

        public StartChangeFocusPtzCommand(dynamic speed)
        {
            Speed = speed;
        }

        public dynamic Speed { get; set; }

    }
}
