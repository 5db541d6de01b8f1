using System;

namespace ServerCore
{
    public class MultiplexedFrameSerializer
    {
    }
}
