namespace Contracts
{
    /// <summary>
    /// A running decoding server (the server side of the shared-memory decoding); disposing the
    /// implementation stops it.
    /// </summary>
    public interface IServer
    {
    }

    /// <summary>
    /// Creates the decoding server: the standalone one the decoding-server program hosts.
    /// </summary>
    public interface IChannelService
    {
        IServer CreateDefaultServer();
    }
}
