using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class ShowRectPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public ShowRectPtzCommand()
        {
        }

        public ShowRectPtzCommand(object main, Rect rect, Size size)
        {
            Main = main;
            Rect = rect;
            Size = size;
        }

        public object Main { get; set; }
        public Rect Rect { get; set; }
        public Size Size { get; set; }

    }
}
