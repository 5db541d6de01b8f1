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

        public StartMovePtzCommand(dynamic main, dynamic panspeed, dynamic tiltspeed)
        {
            Main = main;
            Panspeed = panspeed;
            Tiltspeed = tiltspeed;
        }

        public dynamic Main { get; set; }
        public dynamic Panspeed { get; set; }
        public dynamic Tiltspeed { get; set; }

    }
}
