using System;

namespace ServerCore
{
    public class StreamStatus
    {
    }
}
