using System;

namespace Gardalor.ClientServer.Watchdog
{
    public class WatchdogInfo
    {
    }
}
