/*
 * Converts a RawFrameWrapper to and from bytes for binary WebSocket messages. The layout is a
 * fixed four-byte header, then the wrapper serialized by CommonTools with a binder, then a 4-byte
 * length of the referenced data, then that data, then a 16-byte Guid. Deserialize reads the parts
 * back in the same order and checks the header first.
 */
using System;
using System.IO;
using System.Linq;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ReusableStorages;
using Gardalor.Util;
using CommonTools;
namespace ArchiveEpisodesAgent.WebSockets.WebSocketsBase
{
    public static class FrameSerializer
    {
        public static readonly byte[] Header = new byte[]{ 7, 7, 7, 7 };
        private const int GuidLength = 16;
        public static byte[] Serialize(RawFrameWrapper rawFrame, Guid cameraId)
        {
            using var stream = new MemoryStream();
            stream.Write(Header, 0, Header.Length);
            var serializationBinder = new TypeNameAssemblyExcludingSerializationBinder();
            CommonTools.SerializationHelper.Serialize(stream, rawFrame, serializationBinder);
            // Only the used slice, from Offset for Length bytes, is written, so a larger pooled
            // buffer does not bloat the message. With 100 bytes of referenced data, the message is
            // 4 + serialized wrapper + 4 + 100 + 16 bytes.
            byte[] refData = rawFrame.UndecodedRefData.Buffer;
            int refDataLength = rawFrame.UndecodedRefData.Length;//not max refData lenght
            int refDataOffset = rawFrame.UndecodedRefData.Offset;
            // BitConverter writes the length in the host byte order, and Deserialize reads it back
            // the same way.
            byte[] refDataLengthBytes = BitConverter.GetBytes(refDataLength);
            stream.Write(refDataLengthBytes, 0, refDataLengthBytes.Length);
            stream.Write(refData, refDataOffset, refDataLength);
            byte[] cameraIdSerialized = cameraId.ToByteArray();
            stream.Write(cameraIdSerialized, 0, cameraIdSerialized.Length);
            byte[] frameBytes = stream.ToArray();
            return frameBytes;
        }

        public static Tuple<Guid, RawFrameWrapper> Deserialize(byte[] frameBytes)
        {
            using var stream = new MemoryStream(frameBytes);
            byte[] headerBytes = new byte[Header.Length];
            stream.Read(headerBytes, 0, Header.Length);
            // The header comparison rejects any byte array that does not start with the four
            // marker bytes written by Serialize.
            if (!headerBytes.SequenceEqual(Header)) throw new Exception("Wrong Header (E82A19FE-1D44-4493-97C4-E452C5736111)");
            var typeNameAssemblyExcludingSerializationBinder = new TypeNameAssemblyExcludingSerializationBinder();
            var rawFrameWrapper = CommonTools.SerializationHelper.Deserialize<RawFrameWrapper>(
                stream, typeNameAssemblyExcludingSerializationBinder);
            byte[] refDataLengthBytes = new byte[4];
            stream.Read(refDataLengthBytes, 0, refDataLengthBytes.Length);
            int refDataLength = BitConverter.ToInt32(refDataLengthBytes, 0);
            byte[] refData = new byte[refDataLength];
            stream.Read(refData, 0, refDataLength);
            // The referenced data is rebuilt over a new array of exactly refDataLength bytes, so
            // its offset is 0.
            rawFrameWrapper.UndecodedRefData = new ReferencedBytes(new ReusableArray<byte>(refData));
            byte[] cameraIdBytes = new byte[GuidLength];
            stream.Read(cameraIdBytes, 0, cameraIdBytes.Length);
            Guid cameraId = new Guid(cameraIdBytes);
            return new Tuple<Guid, RawFrameWrapper>(cameraId, rawFrameWrapper);
        }
    }
}
