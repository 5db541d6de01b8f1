using System;

namespace RequestProcessors
{
    public interface IServerSettingsCache
    {
    }
}
