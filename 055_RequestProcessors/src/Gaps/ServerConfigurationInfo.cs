using System;

namespace Gardalor.ClientServer
{
    public class ServerConfigurationInfo
    {
    }
}
