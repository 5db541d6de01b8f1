/*
 * Holds one peer close status code as an immutable, serializable value; LitePeerConnection sends
 * it as disconnect data and the receiving side reads it back as the close reason.
 */
namespace CloudIntegration.PeerToPeer
{
    using Gardalor.CloudIntegration.PeerToPeer;

    [System.Serializable]
    [Contracts.ByteSerializable]
    class PeerCloseInformation
    {
        private readonly PeerCloseStatusCode _peerCloseStatusCode;

        public PeerCloseInformation(PeerCloseStatusCode peerCloseStatusCode)
        {
            _peerCloseStatusCode = peerCloseStatusCode;
        }

        public PeerCloseStatusCode PeerCloseStatusCode => _peerCloseStatusCode;
    }
}
