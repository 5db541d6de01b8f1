using System;

namespace ServerCore
{
    public class ChannelFullConfig
    {
    }
}
