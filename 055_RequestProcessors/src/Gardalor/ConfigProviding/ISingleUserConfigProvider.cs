using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
    /// <summary>The shared config as one kind of client needs it (by the priority of its use).</summary>
    public interface ISingleUserConfigProvider
    {
        CommonConfig GetSingleUserConfig(Gardalor.ClientServer.ClientsConfigPriority priority);
    }
}

namespace Gardalor.ClientServer
{
    /// <summary>What a client reads the config for (events are served before the rest).</summary>
    public enum ClientsConfigPriority
    {
        Event,
        Configuration,
        View
    }
}
