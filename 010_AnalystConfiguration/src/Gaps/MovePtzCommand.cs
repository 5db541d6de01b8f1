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

        public MovePtzCommand(object main, object xstep, object ystep)
        {
            Main = main;
            Xstep = xstep;
            Ystep = ystep;
        }

        public object Main { get; set; }
        public object Xstep { get; set; }
        public object Ystep { get; set; }

    }
}
