using System;

namespace RequestProcessors
{
    public class RtspConnection
    {
    }
}
