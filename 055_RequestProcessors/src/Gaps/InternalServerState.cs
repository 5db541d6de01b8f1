namespace ServerCore
{
    /// <summary>Stops or restarts the running server (the host carries it out).</summary>
    public class InternalServerState
    {
        public virtual void Stop() => AddressEncoder.GetInstance().StopServer();

        public virtual void Restart() => AddressEncoder.GetInstance().RestartServer();
    }
}
