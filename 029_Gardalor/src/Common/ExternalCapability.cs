/*
 * Capability holding a name, a port and a timeout, stored unchecked as public fields by the
 * constructor.
 */
namespace Gardalor.Common
{
    public class ExternalCapability : StreamCapability
    {
        public string name;
        public int port;
        public int timeout;

        public ExternalCapability(string name, int port, int timeout)
        {
            this.name = name;
            this.port = port;
            this.timeout = timeout;
        }
    }
}
