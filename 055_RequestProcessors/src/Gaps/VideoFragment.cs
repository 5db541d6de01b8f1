using System;

namespace RequestProcessors
{
    public class VideoFragment
    {
    }
}
