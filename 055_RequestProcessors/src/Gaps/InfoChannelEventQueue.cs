using System;

namespace ServerCore
{
    public class InfoChannelEventQueue
    {
    }
}
