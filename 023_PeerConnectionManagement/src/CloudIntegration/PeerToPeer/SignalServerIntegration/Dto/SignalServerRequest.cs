/*
 * Carries one peer-creation request from the signal server: a request id to echo back and the
 * client's connection info.
 */
using System;
using Gardalor.CloudIntegration.DataTransferObjects;
using Contracts;

namespace CloudIntegration.PeerToPeer.SignalServerIntegration.Dto
{
    [Serializable]
    [ByteSerializable]
    public class SignalServerRequest
    {
        public Guid RequestId { get; set; }

        public PeerClientConnectionInfoForServer InfoForServer { get; set; }
    }
}
