/*
 * Converts a raw frame plus a request id to a byte array and back again. Serialize writes, in
 * order, the four-byte header, the frame object through the binary serializer, the undecoded data
 * length as four bytes, the undecoded bytes themselves and then the sixteen-byte request id.
 * Deserialize reads the same fields in the same order, so the two methods must change together.
 * For example, a frame with ten undecoded bytes adds 4 + 10 + 16 bytes after the header and the
 * serialized object.
 */
using System;
using System.Linq;
using Gardalor.RealTimeFrameProviding;

namespace AgentCore
{
    public static class FrameSerializer
    {
        public static byte[] Serialize(RawFrameWrapper frame, Guid requestId)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                stream.Write(Header, 0, Header.Length);
                var binder = new TypeCachingBinder();
                BinarySerializer.SerializeToStreamWithBinder(stream, frame, binder);
                var buffer = frame.UndecodedRefData.Buffer;
                var length = frame.UndecodedRefData.Length;
                var offset = frame.UndecodedRefData.Offset;
                // BitConverter writes in the machine's byte order, and Deserialize reads it back
                // with the same converter.
                var lengthBytes = BitConverter.GetBytes(length);
                stream.Write(lengthBytes, 0, lengthBytes.Length);
                stream.Write(buffer, offset, length);
                var idBytes = requestId.ToByteArray();
                stream.Write(idBytes, 0, idBytes.Length);
                var result = stream.ToArray();

                return result;
            }
        }

        public static Tuple<Guid, RawFrameWrapper> Deserialize(byte[] data)
        {
            using (var stream = new System.IO.MemoryStream(data))
            {
                var header = new byte[Header.Length];
                stream.Read(header, 0, Header.Length);

                if (!Header.SequenceEqual(header))
                {
                    throw new Exception("Wrong Header (E82A19FE-1D44-4493-97C4-E452C5736111)");
                }

                var binder = new TypeCachingBinder();
                var frame = BinarySerializer.DeserializeFromStreamWithBinderAs<RawFrameWrapper>(stream, binder);
                var lengthBytes = new byte[4];
                stream.Read(lengthBytes, 0, lengthBytes.Length);
                var length = BitConverter.ToInt32(lengthBytes, 0);

                // Rejects a negative length, or one larger than the bytes left in the input,
                // before the array is allocated.
                if (length < 0 || length > stream.Length - stream.Position)
                {
                    throw new Exception("Wrong Frame Length");
                }

                var frameData = new byte[length];
                stream.Read(frameData, 0, length);
                // The copied bytes get an array of their own, so the returned frame holds no
                // reference into the input data.
                frame.UndecodedRefData = new Gardalor.ReusableStorages.ReferencedBytes(new ReusableArraySegment<byte>(frameData));
                var idBytes = new byte[16];
                stream.Read(idBytes, 0, idBytes.Length);
                var requestId = new Guid(idBytes);

                return new Tuple<Guid, RawFrameWrapper>(requestId, frame);
            }
        }

        public static readonly byte[] Header = { 0x7, 0x7, 0x7, 0x7 };
    }
    public class StandardRawFrame : RawFrameWrapper
    {
    }
    public class AlternateRawFrame : RawFrameWrapper
    {
    }
}
