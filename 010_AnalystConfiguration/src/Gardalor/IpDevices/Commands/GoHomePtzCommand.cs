using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class GoHomePtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
    }
}
