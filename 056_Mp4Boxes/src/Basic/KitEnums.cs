// Enumerations and small shared types of the driver kit that its files name but that were not
// shipped with it; the values are the ones the kit's code uses.
using System;

namespace Basic.Utils.Endianess
{
    public enum Endianness
    {
        LittleEndian,
        BigEndian
    }

    /// <summary>
    /// Converts numbers to and from bytes in a fixed byte order; subclasses give the order.
    /// </summary>
    public abstract class EndianBitConverter
    {
        public abstract bool IsLittleEndian();

        public abstract Endianness ByteOrder { get; }

        protected abstract void CopyBytesImpl(long value, int bytes, byte[] buffer, int index);

        protected abstract long BytesToLong(byte[] buffer, int startIndex, int bytesToConvert);

        public void WriteBoolean(bool value, byte[] buffer, int index)
        {
            CopyBytesImpl(value ? 1 : 0, 1, buffer, index);
        }

        public void WriteInt16(short value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 2, buffer, index);
        }

        public void WriteUInt16(ushort value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 2, buffer, index);
        }

        public void WriteInt32(int value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 4, buffer, index);
        }

        public void WriteUInt32(uint value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 4, buffer, index);
        }

        public void WriteInt64(long value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 8, buffer, index);
        }

        public void WriteUInt64(ulong value, byte[] buffer, int index)
        {
            CopyBytesImpl(unchecked((long)value), 8, buffer, index);
        }

        public void WriteSingle(float value, byte[] buffer, int index)
        {
            CopyBytesImpl(BitConverter.ToInt32(BitConverter.GetBytes(value), 0), 4, buffer, index);
        }

        public void WriteDouble(double value, byte[] buffer, int index)
        {
            CopyBytesImpl(BitConverter.DoubleToInt64Bits(value), 8, buffer, index);
        }

        public void DecimalToBytesInto(decimal value, byte[] buffer, int index)
        {
            int[] parts = decimal.GetBits(value);
            for (int i = 0; i < 4; i++)
            {
                CopyBytesImpl(parts[i], 4, buffer, index + i * 4);
            }
        }

        public byte[] GetBytes(int value)
        {
            byte[] buffer = new byte[4];
            WriteInt32(value, buffer, 0);
            return buffer;
        }

        public byte[] GetBytes(ushort value)
        {
            byte[] buffer = new byte[2];
            WriteUInt16(value, buffer, 0);
            return buffer;
        }

        public byte[] GetBytes(short value)
        {
            byte[] buffer = new byte[2];
            WriteInt16(value, buffer, 0);
            return buffer;
        }

        public byte[] GetBytes(uint value)
        {
            byte[] buffer = new byte[4];
            WriteUInt32(value, buffer, 0);
            return buffer;
        }

        public ushort ToUInt16(byte[] buffer, int index)
        {
            return (ushort)BytesToLong(buffer, index, 2);
        }

        public short ToInt16(byte[] buffer, int index)
        {
            return (short)BytesToLong(buffer, index, 2);
        }

        public int ToInt32(byte[] buffer, int index)
        {
            return (int)BytesToLong(buffer, index, 4);
        }

        public uint ToUInt32(byte[] buffer, int index)
        {
            return (uint)BytesToLong(buffer, index, 4);
        }

        public long ToInt64(byte[] buffer, int index)
        {
            return BytesToLong(buffer, index, 8);
        }
    }
}

namespace Basic.Parsing.TransportLevel
{
    public enum ParserType
    {
        MainParser,
        SimplestLoader,
        PatternParser,
        HttpPayloadParser,
        RtpParser,
        SingleParserV1,
        SingleParserV2,
        SingleParserV3
    }
}

namespace Basic.Parsing.TransportLevel.Pattern
{
    /// <summary>Which pattern borders stay with the data handed on.</summary>
    public enum IncomingBorder
    {
        NoBorders,
        First,
        Last,
        Both
    }
}

namespace Basic.Protocols.Http
{
    /// <summary>How an HTTP multipart body is cut into parts.</summary>
    public enum HttpParserMode
    {
        Auto,
        Boundary,
        ContentLength
    }
}

namespace Basic.Protocols.RtspRtp.Rtsp
{
    public enum RtspCommandType
    {
        None,
        Init1,
        Init2,
        Options,
        Describe,
        SetupVideo,
        SetupAudio,
        SetupMetadata,
        Play,
        Teardown
    }

    /// <summary>How RTSP media is carried.</summary>
    public enum ConnectionType
    {
        Tcp,
        Udp,
        Http,
        Https
    }

    public enum AuthenticationType
    {
        NotResolved,
        None,
        Basic,
        DigestNoneQop,
        DigestAuthQop,
        DigestAuthIntQop
    }
}

namespace Basic.Protocols.RtspRtp.Rtp
{
    public enum RtpChannelType
    {
        Video,
        Audio,
        Metadata,
        OutputSound
    }
}

namespace Mp4Boxes
{
    /// <summary>Sound encodings a camera's audio track may use.</summary>
    public enum EncodingFormats
    {
        None,
        G711A,
        G711U,
        G726,
        G7221,
        GSMAMR,
        AAC
    }

    /// <summary>Which media an RTSP session asks for.</summary>
    public enum NetworkStreamType
    {
        None,
        VideoOnly,
        AudioOnly,
        MetadataOnly,
        VideoAndAudio,
        VideoAndMetadata,
        VideoAndAudioAndMetadata,
        AudioOutput
    }
}

namespace Basic.Protocols.RtspRtp.Sdp
{
}

namespace Basic.Protocols.RtspRtp.Server
{
}

namespace Basic.Utils.Cgi
{
    public enum WebRequestAuthenticationType
    {
        Basic,
        Digest
    }
}

namespace Basic.Device.Discovery.Verificators.RegularExpression
{
    [Flags]
    public enum RegexVerificationFlags
    {
        None = 0,
        BrandVerificationOnly = 1,
        StrongCheckingOnly = 2,
        ForbidUsingAdditionalParameters = 4
    }
}

namespace Basic.Parsing.ContentLevel.H264
{
    /// <summary>RTP payload structures of RFC 6184 by NAL type.</summary>
    public enum NALPacketizationMode
    {
        STAP_A = 24,
        STAP_B = 25,
        MTAP16 = 26,
        MTAP24 = 27,
        FU_A = 28,
        FU_B = 29
    }
}

namespace Basic.Parsing.ContentLevel.HEVC
{
    public enum HevcSliceType
    {
        BipredictedSlice = 0,
        PredictedSlice = 1,
        IntraSlice = 2,
        Undefined = 3
    }
}

namespace Basic.Device.MultiChanneling
{
    public enum ChannelRequestType
    {
        Connect,
        Disconnect
    }
}

namespace Basic.Device.Alarm
{
    public enum AlarmType
    {
        Unknown,
        DigitalInput,
        MotionDetection
    }
}

namespace Basic.Device.Analysts.TrackingMetadata
{
    public enum TrackingObjectType
    {
        Unknown,
        Human,
        Vehicle,
        Face,
        Animal
    }

    public enum TrackingObjectSubType
    {
        Unknown,
        Car,
        Truck,
        Bus,
        Motorcycle,
        Bicycle
    }
}

namespace Basic.CrossVidCap { }
namespace Basic.Utils.ExtentionsList { }
namespace Basic.Utils.Misc { }
namespace Basic.Utils.Profiling { }
namespace Basic.Utils.Network { }
namespace Basic.Network { }
namespace Basic.Data { }
namespace Basic.Deprecated { }
namespace Basic.NetCore.Debian { }
namespace Basic.Device.Doorphone { }
namespace Basic.Device.Ptz.Enums { }
namespace Basic.Parsing.ContentLevel.Hevc { }
namespace Gardalor.Utils { }
namespace Gardalor.MetadataDetection { }
namespace EventInfrastructure { }
