/*
 * Describes one network endpoint: local and remote ports, an address string, a label, a port type
 * and a transport protocol. Every setter is private and is called only from the constructor, so an
 * instance's values are fixed once it is built and can only be read through the Get methods.
 */
namespace Gardalor.Common
{
    public class NetworkEndpoint
    {
        private System.Net.Sockets.ProtocolType _protocol;
        private Gardalor.IpDevices.NetworkPorts.NetworkPortType _portType;
        private int _remotePort;
        private int _localPort;
        private string _address;
        private string _label;

        public System.Net.Sockets.ProtocolType GetProtocol()
        {
            return _protocol;
        }

        private void SetProtocol(System.Net.Sockets.ProtocolType protocol)
        {
            _protocol = protocol;
        }

        public Gardalor.IpDevices.NetworkPorts.NetworkPortType GetPortType()
        {
            return _portType;
        }

        private void SetPortType(Gardalor.IpDevices.NetworkPorts.NetworkPortType portType)
        {
            _portType = portType;
        }

        public int GetRemotePort()
        {
            return _remotePort;
        }

        private void SetRemotePort(int port)
        {
            _remotePort = port;
        }

        public int GetLocalPort()
        {
            return _localPort;
        }

        private void SetLocalPort(int port)
        {
            _localPort = port;
        }

        public string GetAddress()
        {
            return _address;
        }

        private void SetAddress(string address)
        {
            _address = address;
        }

        public string GetLabel()
        {
            return _label;
        }

        private void SetLabel(string label)
        {
            _label = label;
        }

        /// <summary>
        /// Only the two ports and the third argument are required; the port type defaults to Remote
        /// and the protocol to TCP. The third argument is stored as the address and the fourth,
        /// null by default, as the label, and no value is validated.
        /// </summary>
        public NetworkEndpoint(int localPort, int port, string typeDescription, string ipAddress = null, Gardalor.IpDevices.NetworkPorts.NetworkPortType portType = Gardalor.IpDevices.NetworkPorts.NetworkPortType.Remote, System.Net.Sockets.ProtocolType transportProtocol = System.Net.Sockets.ProtocolType.Tcp)
        {
            SetLocalPort(localPort);
            SetRemotePort(port);
            SetAddress(typeDescription);
            SetLabel(ipAddress);
            SetPortType(portType);
            SetProtocol(transportProtocol);
        }
    }
}
