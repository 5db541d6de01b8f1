using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class MovePtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public MovePtzCommand()
        {
        }

        public MovePtzCommand(dynamic main, dynamic xstep, dynamic ystep)
        {
            Main = main;
            Xstep = xstep;
            Ystep = ystep;
        }

        public dynamic Main { get; set; }
        public dynamic Xstep { get; set; }
        public dynamic Ystep { get; set; }

    }
}
