using System;

namespace RequestProcessors
{
    public interface IRtChannelsProvider
    {
    }
}
