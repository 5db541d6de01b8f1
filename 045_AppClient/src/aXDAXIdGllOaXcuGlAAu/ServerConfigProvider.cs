namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>
    /// Gives the server-state publisher (fiO5SrgOqaR) that the state keeper tells each new server
    /// state (fxSAdxALxEW), so the server's info reports it.
    /// </summary>
    public interface ServerConfigProvider
    {
        IServerStatePublisher fiO5SrgOqaR();
    }

    public interface IServerStatePublisher
    {
        void fxSAdxALxEW(Gardalor.ServerStates state);
    }
}
