/*
 * Builds FLV byte blocks: the file header, an AVC sequence header tag from an SPS/PPS frame, video
 * and audio tags stamped by TimeSource objects, and private tags carrying a date. Every tag goes
 * through buildTag, which writes the 11-byte tag header, the body and the trailing previous-tag
 * size. Video tags use the TimeSource passed in. The audio TimeSource is created on the first
 * audio chunk and sized from that chunk's length.
 */
using System;
using System.IO;
using System.Reflection;
using Frames2;

namespace CameraStreamsStatistics
{
    public class FlvStreamWriter
    {
        private readonly TimeSource _videoTimeSource;
        private TimeSource _audioTimeSource;

        public FlvStreamWriter(TimeSource videoTimeSource)
        {
            _videoTimeSource = videoTimeSource;
        }

        /// <summary>
        /// The output is 13 bytes: the FLV signature, version 1, flags 0x05 (audio and video
        /// present), a header size of 9 as a big-endian int, then a PreviousTagSize0 of 0.
        /// </summary>
        public static byte[] FlvHeader()
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    writer.Write((byte) 'F');
                    writer.Write((byte) 'L');
                    writer.Write((byte) 'V');
                    writer.Write((byte) 0x01);
                    writer.Write((byte) 0x05);
                    writer.writeIntHigh(9);
                    writer.writeIntHigh(0);
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Skips a 4-byte start code at the front and counts bytes until the next 00 00 00 01. For
        /// example, a 22-byte frame of 00 00 00 01, 10 SPS bytes, 00 00 00 01 and 4 PPS bytes stops
        /// at i = 14 and gives 10 bytes. With no second start code the last 4 bytes are left out;
        /// frames shorter than 9 bytes give an empty SPS.
        /// </summary>
        private static byte[] getSpsdata(byte[] frameData)
        {
            var spsDataLength = 0;
            for (var i = 4; i < frameData.Length - 4; i++)
            {
                if (frameData[i] == 0 && frameData[i + 1] == 0 && frameData[i + 2] == 0 && frameData[i + 3] == 0x01)
                {
                    break;
                }

                spsDataLength++;
            }

            var spsData = new byte[spsDataLength];
            Buffer.BlockCopy(frameData, 4, spsData, 0, spsDataLength);

            return spsData;
        }

        /// <summary>
        /// Callers pass the SPS length plus 4, so the copy starts after the leading start code, the
        /// SPS and the second start code. In the 22-byte example it copies 22 - 18 = 4 bytes from
        /// index 18.
        /// </summary>
        private static byte[] getPpsdata(byte[] frameData, int spsLenght)
        {
            var ppsDataLength = frameData.Length - (spsLenght + 4);
            var ppsData = new byte[ppsDataLength];
            Buffer.BlockCopy(frameData, spsLenght + 4, ppsData, 0, ppsDataLength);
            return ppsData;
        }

        /// <summary>
        /// Writes an AVCDecoderConfigurationRecord: version 1, then profile, compatibility and
        /// level from SPS bytes 1 to 3, then 0xFF and 0xE1 (one SPS). Each length is a zero byte
        /// followed by one length byte, so the SPS must have at least 4 bytes and both the SPS and
        /// the PPS must be under 256 bytes.
        /// </summary>
        private static byte[] getConfigurationVideoHeaderBytes(byte[] frameData)
        {
            var sps = getSpsdata(frameData);
            var pps = getPpsdata(frameData, sps.Length + 4);

            using (var result = new MemoryStream())
            {
                using (var ws = new BinaryWriter(result))
                {
                    ws.Write(new byte[]
                    {
                        0x01,
                        sps[1],
                        sps[2],
                        sps[3],
                        0xff,
                        0xE1,
                        0x00
                    });
                    ws.Write((byte) sps.Length);

                    ws.Write(sps);
                    ws.Write(new byte[]
                    {
                        0x01,
                        0x00
                    });
                    ws.Write((byte) pps.Length);
                    ws.Write(pps);
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// The body starts with 0x17 (key frame, codec 7), then packet type 0 (sequence header) and
        /// a 24-bit field of 1. The tag is type 0x09 (video) at timestamp 0.
        /// </summary>
        public static byte[] VideoConfigurationTag(byte[] frameData)
        {
            byte[] body;
            using (var result = new MemoryStream())
            {
                using (var ws = new BinaryWriter(result))
                {
                    ws.Write((byte) 0x17);
                    ws.Write((byte) 0x00);
                    ws.writeIntHigh24(0x01);
                    var configurationHeader = getConfigurationVideoHeaderBytes(frameData);
                    ws.Write(configurationHeader);
                }

                body = result.ToArray();
            }

            return buildTag(0, 0x09, body);
        }

        /// <summary>
        /// The duration is read before CalculateXChunksDuration runs, so the body carries the gap
        /// recorded on the previous call. The new timestamp goes only into the tag header.
        /// </summary>
        public byte[] VideoTag(EventStreamChunk chunk, bool isKeyFrame, DateTime utcTime)
        {
            var body = videoBody(chunk, isKeyFrame, _videoTimeSource.GetCurChunkDuration());
            return buildTag(_videoTimeSource.CalculateXChunksDuration(utcTime), 0x09, body);
        }

        /// <summary>
        /// The first byte is the frame type nibble (1 key, 2 inter) plus codec 7, giving 0x17 or
        /// 0x27. Packet type 1 follows, then the frame duration in the 24-bit slot. The chunk is
        /// then written as one 32-bit big-endian length followed by its bytes.
        /// </summary>
        private byte[] videoBody(EventStreamChunk chunk, bool isKeyFrame, int frameDuration)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    var frameType = (byte) (isKeyFrame ? 0x10 : 0x20);
                    const byte codecId = 7;
                    writer.Write((byte) (frameType + codecId));
                    writer.Write((byte) 0x01);
                    writer.writeIntHigh24(frameDuration);
                    writer.writeIntHigh(chunk.GetLength());
                    writer.Write(chunk.GetBuffer(), chunk.GetOffset(), chunk.GetLength());
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// The rate is fixed on the first chunk as 8000 divided by its length in integer division,
        /// so a 160-byte chunk gives 50. Later chunk sizes do not change it. A chunk longer than
        /// 8000 gives 0, and an empty chunk throws DivideByZeroException.
        /// </summary>
        public byte[] AudioTag(EventStreamChunk chunk, DateTime utcTime)
        {
            var body = audioBody(chunk);
            if (_audioTimeSource == null)
            {
                var chunksPerSecond = 8000 / chunk.GetLength();
                _audioTimeSource = new CorrectedTimeSource(chunksPerSecond);
            }

            return buildTag(_audioTimeSource.CalculateXChunksDuration(utcTime), 0x08, body);
        }

        /// <summary>
        /// StreamPacket copies the body. The header holds the type byte, a 24-bit body size, the
        /// low 24 bits of the timestamp, bits 24 to 31 as the extended byte and a 24-bit stream id
        /// of 0. The body follows, then body length + 11. A 100-byte body gives 115 bytes ending in
        /// 00 00 00 6F.
        /// </summary>
        private static byte[] buildTag(int timestamp, byte tag, byte[] data)
        {
            var packet = new StreamPacket(tag, timestamp, data.Length, data);
            using (var memoryStream = new MemoryStream(0))
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    writer.Write(packet.Tag);
                    writer.writeIntHigh24(packet.DataSize);
                    writer.writeIntHigh24(packet.Timestamp);
                    // For example, a timestamp of 0x01000010 is written as 00 00 10 in the 24-bit
                    // field and then 01 here.
                    var timestampExtended = (byte) ((packet.Timestamp & 0xFF000000L) >> 24);
                    writer.Write(timestampExtended);
                    writer.writeIntHigh24(0);
                    // An empty body writes nothing between the header and the trailing size, which
                    // is then 11.
                    if (packet.DataSize != 0)
                    {
                        var packetData = packet.Data;
                        writer.Write(packetData);
                    }

                    writer.writeIntHigh(packet.DataSize + 11);
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// A single FLV audio header byte of 0x82 precedes the unchanged chunk bytes.
        /// </summary>
        private static byte[] audioBody(EventStreamChunk chunk)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    writer.Write((byte) 0x82);
                    writer.Write(chunk.GetBuffer(), chunk.GetOffset(), chunk.GetLength());
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Reads the embedded resource into a buffer sized to the stream length, or returns null
        /// when the resource is not in the assembly.
        /// </summary>
        public static byte[] MetaBytes()
        {
            using (var reader = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("SymeZo.Res.metabytess"))
            {
                if (reader == null)
                    return null;
                var buffer = new byte[reader.Length];
                reader.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        /// <summary>
        /// KeepAliveTag, MetaKeepAliveTag and SequenceNumber all wrap the same date body at
        /// timestamp 0. Only the tag type differs (0x40, 0x20 and 0x80).
        /// </summary>
        public byte[] KeepAliveTag(DateTime dateUtc)
        {
            var tmp = metaTime(dateUtc);
            return buildTag(0, 0x40, tmp);
        }

        public byte[] MetaKeepAliveTag(DateTime dateUtc)
        {
            var tmp = metaTime(dateUtc);
            return buildTag(0, 0x20, tmp);
        }

        /// <summary>
        /// Gives 24 bytes: year, month, day, hour, minute and second, each as a 32-bit big-endian
        /// int. Milliseconds and DateTimeKind are not written.
        /// </summary>
        private static byte[] metaTime(DateTime dateTime)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    writer.writeIntHigh(dateTime.Year);
                    writer.writeIntHigh(dateTime.Month);
                    writer.writeIntHigh(dateTime.Day);
                    writer.writeIntHigh(dateTime.Hour);
                    writer.writeIntHigh(dateTime.Minute);
                    writer.writeIntHigh(dateTime.Second);
                }

                return memoryStream.ToArray();
            }
        }

        public byte[] SequenceNumber(DateTime dateTimeUTC)
        {
            var tmp = metaTime(dateTimeUTC);
            return buildTag(0, 0x80, tmp);
        }
    }
}
