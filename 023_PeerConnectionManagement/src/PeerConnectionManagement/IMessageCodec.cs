/*
 * Symmetric contract: raw bytes in, EncodedMessage out, both ways.
 */
using Contracts;

namespace PeerConnectionManagement
{
    internal interface IMessageCodec
    {
        EncodedMessage Encode(byte[] data);
        EncodedMessage Decode(byte[] data);
    }
}
