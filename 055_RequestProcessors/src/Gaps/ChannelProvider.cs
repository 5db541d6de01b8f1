using System;

namespace ServerCore
{
    public class ChannelProvider
    {
    }
}
