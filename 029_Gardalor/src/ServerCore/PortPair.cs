using System;

namespace ServerCore
{
    /// <summary>The server's HTTP and HTTPS ports.</summary>
    [Serializable]
    public class PortPair
    {
        private readonly int serverPort;
        private readonly int sslServerPort;

        public PortPair(int serverPort, int sslServerPort)
        {
            this.serverPort = serverPort;
            this.sslServerPort = sslServerPort;
        }

        public int GetServerPort() => serverPort;
        public int GetSslServerPort() => sslServerPort;
        public int B6j3QNFRYFE() => serverPort;
        public int hnx3QKjFJ7B() => sslServerPort;
    }
}
