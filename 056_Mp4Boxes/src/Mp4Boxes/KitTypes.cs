// Further types the driver kit names but that were not shipped with it: enumerations with the
// values its code uses, byte-order helpers, packet readers, and the format registration record.
using System;
using System.Collections.Generic;
using System.IO;
using Basic.Utils.Endianess;
using Gardalor.Config;
using Gardalor.IpDevices.NetworkPorts;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;

namespace Basic.Parsing.ContentLevel.HEVC
{
    /// <summary>HEVC NAL unit types (ITU-T H.265 table 7-1).</summary>
    public enum HevcNaluType
    {
        NAL_TRAIL_N = 0,
        NAL_TRAIL_R = 1,
        NAL_TSA_N = 2,
        NAL_TSA_R = 3,
        NAL_STSA_N = 4,
        NAL_STSA_R = 5,
        NAL_RADL_N = 6,
        NAL_RADL_R = 7,
        NAL_RASL_N = 8,
        NAL_RASL_R = 9,
        NAL_BLA_W_LP = 16,
        NAL_BLA_W_RADL = 17,
        NAL_BLA_N_LP = 18,
        NAL_IDR_W_RADL = 19,
        NAL_IDR_N_LP = 20,
        NAL_CRA_NUT = 21,
        NAL_RSV_NVCL41 = 41,
        NAL_RSV_NVCL44 = 44,
        NAL_UNSPEC48 = 48,
        NAL_UNSPEC55 = 55,
        NAL_VPS = 32,
        NAL_SPS = 33,
        NAL_PPS = 34,
        NAL_AUD = 35,
        NAL_SEI_PREFIX = 39,
        NAL_SEI_SUFFIX = 40
    }
}

namespace Basic.Parsing.ContentLevel.Hevc
{
    /// <summary>RTP payload structures of RFC 7798 by NAL type.</summary>
    public enum RtspHevcPacketizationMode
    {
        SingleNalUnit = 0,
        AP = 48,
        FU = 49,
        PACI = 50
    }
}

namespace Basic.Protocols.Tcp.CrossPlatformSocketOptions.LibC
{
    /// <summary>Linux (libc) socket option numbers for TCP keep-alive.</summary>
    public enum CrossPlatformSocketOptionName
    {
        LINUX_TCP_KEEPIDLE = 4,
        LINUX_TCP_KEEPINTVL = 5,
        LINUX_TCP_KEEPCNT = 6,
        OSX_TCP_KEEPIDLE = 0x10,
        OSX_TCP_KEEPINTVL = 0x101,
        OSX_TCP_KEEPCNT = 0x102
    }
}

namespace Basic.Deprecated.SharedPlace
{
    [System.Flags]
    public enum SharedDictionaryKeyFieldType
    {
        None = 0,
        ChannelId = 1,
        AdressHash = 2,
        StreamType = 4
    }
}

namespace Basic.Device.Analysts.TrackingMetadata
{
    public enum TrackingEventType
    {
        Appeared,
        Disappeared,
        Entered,
        Exited,
        Loitering
    }
}

namespace Basic.Device.Analysts.QueueMonitoring
{
    public enum QueueLevelType
    {
        Normal,
        Medium,
        High
    }
}

namespace Basic.Device.Analysts.PeopleCounting
{
    public enum PeopleCountingAlarmType
    {
        InLimitExceeded,
        OutLimitExceeded,
        TotalLimitExceeded
    }
}

namespace Basic.Device.Analysts.AreaPeopleCounting
{
    public enum AreaPeopleCountingAlarmType
    {
        MoreThan,
        LessThan,
        EqualTo
    }
}

namespace Basic.Device.Analysts.ObjectDetection.Events
{
    public enum ObjectDetectionVehicleType
    {
        Unknown,
        Car,
        Truck,
        Bus,
        Motorcycle,
        Bicycle
    }
}

namespace Basic.Device.Analysts.AudioDetection
{
    public enum AudioDetectionType
    {
        SoundIntensityRise,
        SoundIntensityDrop,
        AudioInputException
    }
}

namespace Basic.Device.Analysts.Tampering
{
    public enum TamperingType
    {
        Covered,
        Defocused,
        SceneChanged,
        VideoLoss
    }
}

namespace Basic.Device.Analysts.AccessControl
{
    public enum AccessControlEventType
    {
        CombinedAuthenticationPassed,
        CombinedAuthenticationFailed
    }

    public enum AccessControlCombinedAuthenticationMode
    {
        NotDefined,
        FaceAndCard,
        FaceOrCard
    }

    public enum AccessControlCombinedAuthenticationFailureReason
    {
        NotDefined,
        FaceNotMatched,
        CardNotMatched,
        Timeout
    }
}

namespace Mp4Boxes
{
    public enum RtspProtocolConnectionOrder
    {
        OnlyTCP,
        OnlyHTTP,
        FirstTCPThenHTTP,
        FirstHTTPThenTCP
    }

    [Flags]
    public enum PtzMoveDirection
    {
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8
    }

    public enum PtzAction
    {
        StopMove,
        MoveLeft,
        MoveRight,
        MoveUp,
        MoveDown,
        MoveLeftUp,
        MoveLeftDown,
        MoveRightUp,
        MoveRightDown
    }

    public enum LocalInterfaceAddressType
    {
        Unicast,
        Multicast,
        Broadcast
    }

    public enum HttpRequestType
    {
        Get,
        Post,
        Put
    }

    public enum H264_FrameTypes
    {
        Other,
        I,
        P,
        B
    }

    public enum DoorphoneUserAction
    {
        CallAccepted = 1,
        CallDeclined = 2,
        CallFinished = 3,
        DoorUnlocked = 4
    }

    /// <summary>The parts of a camera address string.</summary>
    public enum AddressPart
    {
        IpAddress,
        Port,
        MediaPath,
        KeyOption
    }

    /// <summary>The byte order the kit's network code uses (network order, big-endian).</summary>
    public static class ByteOrderSource
    {
        private static readonly BigEndianBitConverter BigEndian = new BigEndianBitConverter();

        public static BigEndianBitConverter GetInstance()
        {
            return BigEndian;
        }

        public static BigEndianBitConverter GetBigEndian()
        {
            return BigEndian;
        }

        public static ByteBuffer ToBuffer(this EndianBitConverter converter, ushort value, BufferPool pool)
        {
            ByteBuffer buffer = pool.Allocate(2);
            converter.WriteUInt16(value, buffer.GetArray(), buffer.GetOffset());
            return buffer;
        }

        public static ByteBuffer ToBuffer(this EndianBitConverter converter, int value, BufferPool pool)
        {
            return converter.ToBuffer((ushort)value, pool);
        }

        public static ushort ReadUInt16(this EndianBitConverter converter, byte[] data, int offset)
        {
            return converter.ToUInt16(data, offset);
        }

        public static uint ReadUInt32(this EndianBitConverter converter, byte[] data, int offset)
        {
            return converter.ToUInt32(data, offset);
        }
    }

    /// <summary>Reads numbers in a given byte order from a stream.</summary>
    public class PacketReader
    {
        private readonly EndianBitConverter converter;
        private readonly Stream stream;
        private readonly byte[] buffer = new byte[8];

        public PacketReader(EndianBitConverter converter, Stream stream)
        {
            this.converter = converter;
            this.stream = stream;
        }

        public Stream GetStream()
        {
            return stream;
        }

        private void Fill(int count)
        {
            if (Read(buffer, 0, count) != count)
            {
                throw new EndOfStreamException();
            }
        }

        public int Read(byte[] data, int offset, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(data, offset + read, count - read);
                if (n <= 0)
                {
                    break;
                }

                read += n;
            }

            return read;
        }

        public byte ReadByte()
        {
            Fill(1);
            return buffer[0];
        }

        public byte[] ReadBytes(int count)
        {
            byte[] data = new byte[count];
            if (Read(data, 0, count) != count)
            {
                throw new EndOfStreamException();
            }

            return data;
        }

        public ushort ReadUInt16()
        {
            Fill(2);
            return converter.ToUInt16(buffer, 0);
        }

        public uint ReadUInt32()
        {
            Fill(4);
            return converter.ToUInt32(buffer, 0);
        }

        public int ReadInt32()
        {
            Fill(4);
            return converter.ToInt32(buffer, 0);
        }
    }

    /// <summary>Writes numbers in a given byte order to a stream.</summary>
    public class PacketWriter
    {
        private readonly EndianBitConverter converter;
        private readonly Stream stream;
        private readonly byte[] buffer = new byte[8];

        public PacketWriter(EndianBitConverter converter, Stream stream)
        {
            this.converter = converter;
            this.stream = stream;
        }

        public Stream GetStream()
        {
            return stream;
        }

        public void WriteByte(byte value)
        {
            stream.WriteByte(value);
        }

        public void WriteBytes(byte[] data, int offset, int count)
        {
            stream.Write(data, offset, count);
        }

        public void WriteUInt16(ushort value)
        {
            converter.WriteUInt16(value, buffer, 0);
            stream.Write(buffer, 0, 2);
        }

        public void WriteUInt32(uint value)
        {
            converter.WriteUInt32(value, buffer, 0);
            stream.Write(buffer, 0, 4);
        }

        public void WriteInt32(int value)
        {
            converter.WriteInt32(value, buffer, 0);
            stream.Write(buffer, 0, 4);
        }
    }

    /// <summary>A time range of an RTSP PLAY request as the Range header gives it.</summary>
    public interface IRangeHeader
    {
        string GetName();
    }

    /// <summary>A camera stream profile offered for a resolution.</summary>
    public interface ILegacyProfileSelection
    {
        string SelectedProfile { get; }

        Gardalor.IpDevices.Util.Resolution ProfileSettings { get; }
    }

    /// <summary>Hands on a received packet: its header and its payload.</summary>
    public delegate void PacketReceivedHandler(object header, ByteBuffer payload);

    /// <summary>Called when the server connects a camera of a registered format: the driver's frame channel for it.</summary>
    public delegate IFrameChannel ConnectionCallback(ConnectionParameters connection, SubStreamParameters[] subStreams);

    /// <summary>A camera format a driver offers the server.</summary>
    public class FormatRequest
    {
        public Guid Id { get; set; }

        public VideoStreamFormats Format { get; set; }

        public NetworkConnectionTypes ConnectionType { get; set; }

        public ConnectionCallback Callback { get; set; }
    }

    /// <summary>A lock object the capability readers take while a query runs.</summary>
    public class SyncLockToken
    {
    }

    /// <summary>A window of chars in a buffer, reused for each line of an HTTP header.</summary>
    public class CharSegment
    {
        private char[] buffer;

        public CharSegment(char[] buffer, int startPoint, int length)
        {
            this.buffer = buffer;
            StartPoint = startPoint;
            Length = length;
        }

        public int StartPoint { get; private set; }

        public int Length { get; set; }

        public char[] ReadWholeBuffer()
        {
            return buffer;
        }

        /// <summary>The char at index within this window.</summary>
        public char this[int index] => buffer[StartPoint + index];

        public void SetBuffer(char[] value)
        {
            buffer = value;
        }

        public void SetStartPointAndReset(int startPoint)
        {
            StartPoint = startPoint;
            Length = 0;
        }

        public override string ToString()
        {
            return new string(buffer, StartPoint, Length);
        }
    }
}
