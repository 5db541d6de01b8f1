using System;
using System.Windows;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class MoveToPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public MoveToPtzCommand()
        {
        }

        public MoveToPtzCommand(dynamic main, Point point, Size size)
        {
            Main = main;
            Point = point;
            Size = size;
        }

        public dynamic Main { get; set; }
        public Point Point { get; set; }
        public Size Size { get; set; }

    }
}
