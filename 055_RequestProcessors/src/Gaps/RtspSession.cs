using System;

namespace RequestProcessors
{
    public class RtspSession
    {
    }
}
