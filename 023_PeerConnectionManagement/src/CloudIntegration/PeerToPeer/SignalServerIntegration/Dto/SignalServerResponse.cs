/*
 * Reply sent back to the signal server, pairing the echoed request id with this machine's external
 * and internal addresses.
 */
using System;
using Gardalor.CloudIntegration.DataTransferObjects;
using Contracts;

namespace CloudIntegration.PeerToPeer.SignalServerIntegration.Dto
{
    [Serializable]
    [ByteSerializable]
    public class SignalServerResponse
    {
        public Guid RequestId { get; set; }
        public PeerServerConnectionInfo ServerInfo { get; set; }
    }
}
