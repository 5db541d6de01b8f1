using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IRequestProcessorLocator
    {
        // <gen>
        object GetCommandProcessor(string commandName);
        // </gen>
    }
}
