using System;

namespace Gardalor.ClientServer
{
    public class BackLightModePtzCommand
    {
    }
}
