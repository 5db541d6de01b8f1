namespace Gardalor.ClientServer.RemoteClientControl
{
    /// <summary>
    /// A command carried to an operator workstation and run there.
    /// </summary>
    public interface IClientCommandProcessor
    {
    }
}
