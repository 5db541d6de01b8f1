/*
 * Frames messages with a fixed byte prefix that is decoded from base64 at construction. Encode
 * writes the prefix and then the payload into one pooled buffer. Decode checks and strips the
 * prefix, copying the rest into another pooled buffer. LitePeerConnection disposes each returned
 * message once it has used it.
 */
namespace PeerConnectionManagement
{
    using System;
    using Contracts;

    class KeyedMessageCodec : IMessageCodec
    {
        private readonly IBufferPool _serializer;
        private readonly byte[] _additionalInformation;

        public KeyedMessageCodec(
            IBufferPool serializer,
            string additionalInformation)
        {
            _serializer = serializer;
            // Convert.FromBase64String throws FormatException on text that is not valid base64.
            _additionalInformation = Convert.FromBase64String(additionalInformation);
        }

        public EncodedMessage Encode(byte[] data)
        {
            var resultLength = _additionalInformation.Length + data.Length;
            var result = _serializer.Rent(resultLength);

            Buffer.BlockCopy(_additionalInformation, 0, result.GetBuffer(), result.GetOffset(),
                _additionalInformation.Length);

            // Example: a 4-byte prefix and a 6-byte payload rent 10 bytes, and the payload is
            // written 4 bytes past the buffer's own offset.
            var offset = result.GetOffset() + _additionalInformation.Length;
            Buffer.BlockCopy(data, 0, result.GetBuffer(), offset, data.Length);

            return result;
        }

        public EncodedMessage Decode(byte[] data)
        {
            // A null message and one shorter than the prefix are both rejected before any bytes
            // are compared.
            if (data == null || data.Length < _additionalInformation.Length)
            {
                throw new ArgumentException("Message is shorter than the prefix", nameof(data));
            }

            if (!data.AsSpan(0, _additionalInformation.Length).SequenceEqual(_additionalInformation))
            {
                throw new ArgumentException("Message prefix does not match", nameof(data));
            }

            // Example: a 10-byte message with a 3-byte prefix yields 7 payload bytes, copied
            // starting at index 3.
            var resultLength = data.Length - _additionalInformation.Length;
            var result = _serializer.Rent(resultLength);

            Buffer.BlockCopy(data, _additionalInformation.Length, result.GetBuffer(), result.GetOffset(), resultLength);

            return result;
        }
    }
}
