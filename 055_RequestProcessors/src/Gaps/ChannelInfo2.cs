using System;

namespace Logging
{
    public class ChannelInfo2
    {
    }
}
