using System;

namespace ServerCore
{
    public class FrameProvider
    {
    }
}
