using System;

namespace ServerCore
{
    public class FramePacketizer
    {
    }
}
