using System;

namespace ServerCore
{
    public class FrameQueueOptions
    {
    }
}
