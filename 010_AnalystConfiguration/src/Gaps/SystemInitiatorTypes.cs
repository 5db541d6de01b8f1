using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum SystemInitiatorTypes
    {
        // <gen>
        External,
        RemoteStorageServer,
        Default,
        // </gen>
    }
}
