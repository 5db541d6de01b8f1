using System;

namespace ServerCore
{
    public class ChannelBindings
    {
    }
}
