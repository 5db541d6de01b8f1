using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum ClientType
    {
        // <gen>
        VideowallConsole,
        Console,
        Desktop,
        // </gen>
    }
}
