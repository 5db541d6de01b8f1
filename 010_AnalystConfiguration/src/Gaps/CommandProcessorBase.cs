using System;
using AppEnvironment;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    /// <summary>
    /// A named command: arguments are checked, then it runs on this server or on the server the command targets.
    /// </summary>
    [Serializable]

    public abstract class CommandProcessorBase
    {
        public abstract bool ExecuteOnTargetServer { get; }

        public virtual bool ValidateArguments()
        {
            return true;
        }

        public abstract object Execute(ICommand ctx);
    }
}
