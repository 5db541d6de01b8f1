using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class SetAutoFoucsPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
    }
}
