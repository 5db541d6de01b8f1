using System;

namespace RequestProcessors
{
    public class MotionFragment
    {
    }
}
