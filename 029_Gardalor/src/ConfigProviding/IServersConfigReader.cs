using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
    /// <summary>Gives the servers config (null while none can be read).</summary>
    public interface IServersConfigReader
    {
        ServersConfig GetConfig();
    }
}
