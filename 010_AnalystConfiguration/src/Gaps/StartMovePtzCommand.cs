using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class StartMovePtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public StartMovePtzCommand()
        {
        }

        public StartMovePtzCommand(object main, object panspeed, object tiltspeed)
        {
            Main = main;
            Panspeed = panspeed;
            Tiltspeed = tiltspeed;
        }

        public object Main { get; set; }
        public object Panspeed { get; set; }
        public object Tiltspeed { get; set; }

    }
}
