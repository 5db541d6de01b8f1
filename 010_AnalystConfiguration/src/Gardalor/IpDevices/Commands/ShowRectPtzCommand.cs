using System;
using System.Windows;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class ShowRectPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public ShowRectPtzCommand()
        {
        }

        public ShowRectPtzCommand(dynamic main, Rect rect, Size size)
        {
            Main = main;
            Rect = rect;
            Size = size;
        }

        public dynamic Main { get; set; }
        public Rect Rect { get; set; }
        public Size Size { get; set; }

    }
}
