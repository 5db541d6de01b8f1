using Gardalor.Config;

namespace RequestProcessors
{
    /// <summary>The server settings as last read (null while there are none).</summary>
    public interface IServerSettingsCache
    {
        ServerSettings GetCachedServerSettings();
    }
}
