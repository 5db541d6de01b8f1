namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>
    /// Gives the server-state publisher (GetStatePublisher) that the state keeper tells each new server
    /// state (PublishState), so the server's info reports it.
    /// </summary>
    public interface ServerConfigProvider
    {
        IServerStatePublisher GetStatePublisher();
    }

    public interface IServerStatePublisher
    {
        void PublishState(Gardalor.ServerStates state);
    }
}
