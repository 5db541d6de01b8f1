using System;
using System.IO;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>
    /// One frame of a multiplexed (video and sound) stream as bytes: encoding format, frame type (int32 each),
    /// time stamp ticks (int64), data length (int32), then the frame's undecoded data.
    /// </summary>
    public class MultiplexedFrameSerializer
    {
        public byte[] Serialize(FrameRef frame)
        {
            var wrapper = frame.FrameWrapper;
            var data = wrapper.UndecodedRefData.GetPixels();
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((int)wrapper.EncodingFormat);
                writer.Write((int)wrapper.FrameType);
                writer.Write(wrapper.TimeStamp.Ticks);
                writer.Write(data.Length);
                writer.Write(data);
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
