namespace EventUtilities
{
    public interface IServerConfigProviderSource
    {
        /// <summary>Starts the config storage of this server on its ports (ServerConfigManager.Create); the server calls it once at start.</summary>
        IServerConfigProvider Create(AppEnvironment.IServerPorts serverPorts);

        IServerConfigProvider GetProvider();
    }
}
