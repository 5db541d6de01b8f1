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

        public StartChangeFocusPtzCommand(object speed)
        {
            Speed = speed;
        }

        public object Speed { get; set; }

    }
}
