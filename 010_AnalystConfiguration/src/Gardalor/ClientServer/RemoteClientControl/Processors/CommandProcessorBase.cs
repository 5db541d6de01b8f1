using AppEnvironment;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    /// <summary>
    /// A named command run by the server: arguments are checked, then it runs on this server or on
    /// the server the command targets.
    /// </summary>
    public abstract class CommandProcessorBase : RemoteCommandProcessor
    {
        public abstract override bool ExecuteOnTargetServer { get; }

        public abstract override object Execute(ICommand ctx);
    }
}
