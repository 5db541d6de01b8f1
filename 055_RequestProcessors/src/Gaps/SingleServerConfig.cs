using System;

namespace RequestProcessors
{
    public class SingleServerConfig
    {
    }
}
