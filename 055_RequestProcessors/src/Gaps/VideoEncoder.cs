using System;

namespace ServerCore
{
    public class VideoEncoder
    {
    }
}
