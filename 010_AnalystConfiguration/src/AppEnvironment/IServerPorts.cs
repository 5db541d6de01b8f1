using System;

namespace AppEnvironment
{
    /// <summary>The http and https ports a server listens on.</summary>
    [Serializable]
    public class IServerPorts
    {
        private readonly int _httpPort;
        private readonly int _httpsPort;

        public IServerPorts(int httpPort, int httpsPort)
        {
            _httpPort = httpPort;
            _httpsPort = httpsPort;
        }

        public int GetHttpPort() => _httpPort;
        public int GetHttpsPort() => _httpsPort;
        public int GetMainPort() => _httpPort;
        public int GetPort() => _httpPort;
        public int GetServerPort() => _httpPort;
        public int GetSslPort() => _httpsPort;
        public int GetSslServerPort() => _httpsPort;
    }
}
