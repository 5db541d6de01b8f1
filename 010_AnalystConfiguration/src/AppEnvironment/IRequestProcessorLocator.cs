using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IRequestProcessorLocator
    {
        Gardalor.ClientServer.RemoteClientControl.Processors.RemoteCommandProcessor GetCommandProcessor(string commandName);
    }
}
