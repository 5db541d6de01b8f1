using AppEnvironment;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class RemoteCommandProcessor
    {
        // <gen>
        public bool ExecuteOnTargetServer { get; set; }
        public object Execute(ICommand _command) { throw new NotImplementedException(); }
        public bool ValidateArguments() { throw new NotImplementedException(); }
        // </gen>
    }
}
