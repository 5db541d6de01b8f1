using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ProxyServerCommandRequestProcessor
    {
    }
}
