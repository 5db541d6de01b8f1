namespace Gardalor.ClientServer
{
    /// <summary>State of a push channel agent's link to its device.</summary>
    public enum PushAgentState
    {
        NoConnection,
        ConnectToDevice,
        Active
    }
}
