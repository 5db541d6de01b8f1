using System;

namespace ServerCore
{
    public class FrameSink
    {
    }
}
