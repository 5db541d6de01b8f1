namespace Gardalor.ClientServer.WebSockets
{
    /// <summary>Load state of a client's WebSocket connection.</summary>
    public enum ConnectionOverloadStatus
    {
        Normal = 0,
        Overload = 1,
        Overloaded = 2,
    }
}
