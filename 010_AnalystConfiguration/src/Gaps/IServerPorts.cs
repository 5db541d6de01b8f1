using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IServerPorts
    {
        // <gen>
        int GetHttpsPort();
        int GetHttpPort();
        string GetServerPort();
        string GetSslServerPort();
        int GetSslPort();
        int GetMainPort();
        int GetPort();
        // </gen>
    }
}
