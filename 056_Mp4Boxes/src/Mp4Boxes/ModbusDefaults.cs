/*
 * Default Modbus port descriptor: remote TCP port 502, which ModbusClient uses when the connection
 * parameters give no external port.
 */
using System.Net.Sockets;
using Gardalor.IpDevices.NetworkPorts;

namespace Mp4Boxes
{
    public static class ModbusDefaults
    {
        public static readonly PortDescriptor ModbusPort = new PortDescriptor(502, 502, "RensaroDetectionPortName", null,
            NetworkPortType.Remote, ProtocolType.Tcp);
    }
}
