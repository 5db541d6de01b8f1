using System;

namespace ServerCore
{
    public class FrameReceiver
    {
    }
}
