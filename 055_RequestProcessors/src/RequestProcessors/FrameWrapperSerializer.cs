/*
 * Packs a RawFrameWrapper and a camera id into one byte array, and unpacks them again, for
 * exchange with the video analytics server. The layout is: the 4-byte marker, then the
 * binary-serialized frame, then a 4-byte length, then that many undecoded bytes, then the 16-byte
 * camera GUID. Deserialize reads the fields back in exactly that order, so both methods must
 * change together.
 */
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using StreamBuffers;
using System;
using System.IO;
using System.Linq;

using BinarySerializer = StreamBuffers.BinarySerializer;
namespace RequestProcessors
{
    public static class FrameWrapperSerializer
    {
        /// <summary>
        /// Marker for identifying serialized data by the video analytics server. This plugin type.
        /// </summary>
        public static readonly byte[] header = new byte[] { 0x07, 0x07, 0x07, 0x07 };

        /// <summary>
        /// Serializes data for transmission to the video analytics server. This type of plugin.
        /// </summary>
        /// <param name="frame">Unpacked video frame.</param>
        /// <param name="cameraId">Camera ID.</param>
        public static byte[] Serialize(RawFrameWrapper frame, Guid cameraId)
        {
            using (var stream = new MemoryStream())
            {
                stream.Write(header, 0, header.Length);

                var typeNameAssemblyExcludingSerializationBinder = new TypeNameAssemblyExcludingSerializationBinder();
                // The same binder type is used on the read side, so both ends must agree on how
                // type names are written.
                BinarySerializer.Serialize(stream, frame, typeNameAssemblyExcludingSerializationBinder);

                var buffer = frame.UndecodedRefData.GetArray();
                var count = frame.UndecodedRefData.GetCount();
                var offset = frame.UndecodedRefData.GetOffset();

                // BitConverter gives 4 bytes in machine byte order, which Deserialize reads back
                // with ToInt32. For example, a count of 1000 with a serialized frame of S bytes
                // gives 4 + S + 4 + 1000 + 16 bytes in total.
                var CountBufferSerializationBuf = BitConverter.GetBytes(count);
                stream.Write(CountBufferSerializationBuf, 0, CountBufferSerializationBuf.Length);

                // Only the segment from offset to offset + count is written, so the rest of the
                // shared buffer does not affect the output.
                stream.Write(buffer, offset, count);

                // Guid.ToByteArray always yields 16 bytes, matching the fixed 16-byte read in
                // Deserialize.
                var CameraIdSerializationBuf = cameraId.ToByteArray();
                stream.Write(CameraIdSerializationBuf, 0, CameraIdSerializationBuf.Length);

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Deserializes the data back.
        /// </summary>
        /// <param name="buf">Serialized data.</param>
        /// <returns>Camera ID and the unpacked video frame.</returns>
        public static Tuple<Guid, RawFrameWrapper> Deserialize(byte[] buf)
        {
            using (var br = new MemoryStream(buf))
            {
                var MarkerBuf = new byte[header.Length];
                br.Read(MarkerBuf, 0, header.Length);
                // A wrong marker throws before anything else is parsed.
                if (Enumerable.SequenceEqual(MarkerBuf, header) == false)
                {
                    throw new Exception("Wrong Header (E82A19FE-1D44-4493-97C4-E452C5736111)");
                }

                var typeNameAssemblyExcludingSerializationBinder = new TypeNameAssemblyExcludingSerializationBinder();
                var raw = BinarySerializer.Deserialize<RawFrameWrapper>(br, typeNameAssemblyExcludingSerializationBinder);

                var CountBufferSerializationBuf = new byte[4];
                br.Read(CountBufferSerializationBuf, 0, CountBufferSerializationBuf.Length);
                var count = BitConverter.ToInt32(CountBufferSerializationBuf, 0);

                var BufferSerializationBuf = new byte[count];
                br.Read(BufferSerializationBuf, 0, count);

                // The undecoded bytes are reattached as a new chunk over a fresh array, starting
                // at offset 0.
                raw.UndecodedRefData = new ServerCore.DataChunkByteSegment(new DataChunk<byte>(BufferSerializationBuf));

                var CameraIdSerializationBuf = new byte[16];
                br.Read(CameraIdSerializationBuf, 0, CameraIdSerializationBuf.Length);

                // The camera id comes first in the tuple, and the frame second.
                return new Tuple<Guid, RawFrameWrapper>(new Guid(CameraIdSerializationBuf), raw);
            }
        }
    }
}
