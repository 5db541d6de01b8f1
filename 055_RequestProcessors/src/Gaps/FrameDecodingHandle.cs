using System;

namespace ServerCore
{
    public class FrameDecodingHandle
    {
    }
}
