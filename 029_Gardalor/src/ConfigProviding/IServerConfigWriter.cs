namespace Gardalor.ConfigProviding
{
    /// <summary>Stores the config this server holds.</summary>
    public interface IServerConfigWriter
    {
        void WriteConfig(SingleServerConfig config);
    }
}
