using System;

namespace ServerCore
{
    public class FrameDecodingService
    {
    }
}
