using System;

namespace ServerCore
{
    public class ChannelStatistics
    {
    }
}
