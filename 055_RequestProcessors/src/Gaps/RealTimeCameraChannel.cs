using System;

namespace RequestProcessors
{
    public class RealTimeCameraChannel
    {
    }
}
