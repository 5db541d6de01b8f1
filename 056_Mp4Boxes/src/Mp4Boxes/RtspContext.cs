/*
 * Models RTP traffic carried over RTSP: parsing and building RTP packets, describing per-channel
 * settings, serializing parser parameters to XML, and gathering per-source receive statistics.
 * RtpPacket.Parse reads the fixed 12-byte header from a buffer, and WriteTo frames a packet for
 * the interleaved RTSP stream. RtpParserParameters round-trips its channel list and video codec
 * through XML, so ReadXml must consume elements in the same order WriteXml emits them.
 * RtpStatistics is fed one call of ProcessPacket per received packet and optional
 * UpdateSenderReport calls, and keeps sequence range, jitter and a running wall-clock estimate for
 * RTP timestamps.
 */
using MacroscopSdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;

using Basic.Protocols.RtspRtp;
using Basic.Protocols.RtspRtp.Rtp;
using Basic.Protocols.RtspRtp.Rtsp;

namespace Mp4Boxes {
  public struct NtpTimestamp {
    public long Seconds;
    public long Microseconds;

    /// <summary>
    /// Splits local time since 1970 into whole seconds and the leftover fraction scaled to
    /// microseconds; for 12.25 s elapsed it yields Seconds 12 and Microseconds 250000.
    /// </summary>
    public static NtpTimestamp Now() {
      var secsSinceEpoch = DateTime.Now - new DateTime(1970, 1, 1);
      return new NtpTimestamp { Seconds = (long)secsSinceEpoch.TotalSeconds, Microseconds = (long)((secsSinceEpoch.TotalSeconds - (long)secsSinceEpoch.TotalSeconds) * 1000_000) };
    }

    /// <summary>
    /// Rebuilds a DateTime by adding Seconds and then Microseconds as fractional milliseconds, so
    /// 250000 µs adds 250 ms.
    /// </summary>
    public DateTime ToDateTime() {
      var dateTime = new DateTime(1970, 1, 1);
      dateTime = dateTime.AddSeconds(Seconds);
      return dateTime.AddMilliseconds(Microseconds / 1000.0);
    }
  }

  public class RtpChannel {
    public uint? Ssrc;
    public long Timestamp;
    public uint? LastTimestamp;

    public int ChannelId;
    public int ClockRate;
    public int PayloadType;

    public byte[] ConfigBytes;
    public bool IsEnabled;

    public Basic.Protocols.RtspRtp.Rtp.RtpChannelType ChannelType { get; set; }

    public MarkerEventHandler Profile;
    public Action<ByteBuffer> OnPacketReceived;

    public Dictionary<int, int> ExtraParameters = new Dictionary<int, int>();

    /// <summary>
    /// Copies settings from the XML form of a channel into the matching fields, one property per
    /// field.
    /// </summary>
    public RtpChannel(RtpXmlChannel channel) {
      ChannelId = channel.RtpInterleavedPort;
      ClockRate = channel.RtcpInterleavedPort;
      PayloadType = channel.PayloadType;
      ConfigBytes = channel.Prefix;
      IsEnabled = channel.PrefixOnlyAfterMarker;
    }

    public RtpChannel(int channelId, int clockRate, int payloadType, byte[] configBytes, bool isEnabled, MarkerEventHandler profile = null, Action<ByteBuffer> onPacketReceived = null) {
      ChannelId = channelId;
      ClockRate = clockRate;
      PayloadType = payloadType;
      ConfigBytes = configBytes;
      IsEnabled = isEnabled;
      Profile = profile;
      OnPacketReceived = onPacketReceived;
    }
  }

  public class RtpPacket {
    public byte Version;
    public bool HasPadding;
    public bool HasExtension;
    public byte CsrcCount;
    public bool Marker;
    public byte PayloadType;
    public UInt16 SequenceNumber;
    public UInt32 Timestamp;
    public UInt32 Ssrc;

    public int HeaderLength = 12 ;
    public static int DefaultBufferSize = 12 + 8 + 52;

    /// <summary>
    /// Reads only the fixed header fields, so the caller must supply at least 12 bytes from offset.
    /// The first byte carries version in its top two bits, then padding, extension and a 4-bit CSRC
    /// count. HeaderLength grows by 4 per CSRC entry, so a count of 2 gives 20. Multi-byte fields
    /// are big-endian.
    /// </summary>
    public void Parse(byte[] buffer, int offset, int length) {
      Version = (byte)(buffer[offset] >> 6);
      HasPadding = (buffer[offset] & 0b00100000) == 0b00100000;
      HasExtension = (buffer[offset] & 0b00010000) == 0b00010000;
      CsrcCount = (byte)(buffer[offset] & 0b00001111);
      HeaderLength = (12 + 4 * CsrcCount);
      Marker = buffer[offset + 1] >> 7 == 1;
      PayloadType = (byte)(buffer[offset + 1] & 0b01111111);
      SequenceNumber = (UInt16)((buffer[offset + 2] << 8) | buffer[offset + 3]);
      Timestamp = (UInt32)(buffer[offset + 4] << 24 | buffer[offset + 5] << 16 | buffer[offset + 6] << 8 | buffer[offset + 7]);
      Ssrc = (UInt32)(buffer[offset + 8] << 24 | buffer[offset + 9] << 16 | buffer[offset + 10] << 8 | buffer[offset + 11]);
    }

    /// <summary>
    /// Produces a chunk of 4 + 12 + payload bytes: a 4-byte interleaved header, a 12-byte RTP
    /// header with no CSRC list, then the payload copied at offset 16.
    /// </summary>
    public ArchiveReadContext.ByteBuffer WriteTo(ArchiveReadContext.BufferPool pool, byte channel, ArchiveReadContext.ByteBuffer payload) {
      int packetLength = 12 + payload.GetCount();
      int padding = 0;

      var chunk = pool.WEq57bPHiKh(4 + packetLength);
      // The '$' byte, channel and 16-bit big-endian length form the interleaved frame header; the
      // length counts the RTP header plus payload but not these 4 bytes, so a 100-byte payload
      // gives 112.
      chunk.SetAt(0, 36);
      chunk.SetAt(1, channel);
      chunk.SetAt(2, (byte)(packetLength >> 8));
      chunk.SetAt(3, (byte)packetLength);

      // 0x80 sets version 2 with padding, extension and CSRC count all clear; 0xa0 would also set
      // the padding bit.
      chunk.SetAt(4, padding == 0 ? (byte)0x80 : (byte)0xa0);
      // Payload type is masked to 7 bits so the marker can occupy the top bit of the same byte.
      chunk.SetAt(5, (byte)(PayloadType & 127));
      if (Marker) {
        chunk.SetAt(5, (byte)(chunk[5] | 128));
      }

      chunk.SetAt(6, (byte)(SequenceNumber >> 8));
      chunk.SetAt(7, (byte)SequenceNumber);
      chunk.SetAt(8, (byte)(Timestamp >> 24));
      chunk.SetAt(9, (byte)(Timestamp >> 16));
      chunk.SetAt(10, (byte)(Timestamp >> 8));
      chunk.SetAt(11, (byte)Timestamp);
      chunk.SetAt(12, (byte)(Ssrc >> 24));
      chunk.SetAt(13, (byte)(Ssrc >> 16));
      chunk.SetAt(14, (byte)(Ssrc >> 8));
      chunk.SetAt(15, (byte)Ssrc);

      Buffer.BlockCopy(payload.GetArray(), payload.GetOffset(), chunk.GetArray(), chunk.GetOffset() + 12 + 4, payload.GetCount());
      if (padding > 0) {
        chunk.SetAt(chunk.GetCount() - 1, (byte)padding);
      }

      return chunk;
    }
  }

  public class RtpParserParameters : ParserParametersBase, System.Xml.Serialization.IXmlSerializable {
    public Stream RtpStream { get; set; }

    public Stream RtcpStream { get; set; }

    public List<RtpChannel> Channels { get; set; }

    public RtspSession VideoCodec { get; set; }

    public Basic.Protocols.RtspRtp.Rtsp.AuthenticationType Authentication { get; set; }

    public Stream RequestStream { get; set; }

    public Stream ResponseStream { get; set; }

    public Stream OutputStream { get; set; }

    public bool IsEnabled { get; set; }

    public RtpParserParameters() {
    }

    public RtpParserParameters(Stream stream, Stream rtpStream, Stream rtcpStream, List<RtpChannel> channels, RtspSession videoCodec, Basic.Protocols.RtspRtp.Rtsp.AuthenticationType authentication) : base(stream) {
      RtpStream = rtpStream;
      RtcpStream = rtcpStream;
      Channels = channels;
      VideoCodec = videoCodec;
      Authentication = authentication;
    }

    public System.Xml.Schema.XmlSchema GetSchema() {
      return null;
    }

    /// <summary>
    /// Expects the element order produced by WriteXml: the channel list, the codec settings, then
    /// video, audio and metadata payload types as three ints. The first Read steps past the wrapper
    /// start element and ReadEndElement closes it.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader) {
      reader.Read();

      var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<RtpXmlChannel>));
      var serializableRtspChannelConfigurations = (List<RtpXmlChannel>)serializer.Deserialize(reader);
      Channels = new List<RtpChannel>(serializableRtspChannelConfigurations.Select((rtpXmlSerializedChannel) => { return new RtpChannel(rtpXmlSerializedChannel); }));

      var serializerParser = new System.Xml.Serialization.XmlSerializer(typeof(CodecSettings));
      var parser = (CodecSettings)serializerParser.Deserialize(reader);

      // The concrete codec settings type picks the session class; settings of any other type throw
      // NotSupportedException before any VideoCodec field is set.
      if (parser is H264Settings) {
        VideoCodec = new H264SdpMediaParser(((H264Settings)parser).GetIsAnnexB());
      }
      else
      if (parser is MjpegSettings || parser is JpegSettings) {
        VideoCodec = new MjpegTrackDescriptor();
      }
      else
      if (parser is Mpeg4Settings) {
        VideoCodec = new Mpeg4TrackDescriptor();
      }
      else
      if (parser is HevcSettings) {
        VideoCodec = new H265SdpMediaParser();
      }
      else {
        throw new NotSupportedException("Unknown type video codec when serializing RTP parser parameters");
      }

      // The settings are applied after construction, and the three flags are set the same way for
      // every codec.
      VideoCodec.SetCodecSettings(parser);
      VideoCodec.gLkP8dF0OuK = false;
      VideoCodec.oWuP8WEsnS7 = true;
      VideoCodec.pdjP8l4N5fe = true;

      var serializerInt = new System.Xml.Serialization.XmlSerializer(typeof(int));
      VideoCodec.VideoPayloadType = (int)serializerInt.Deserialize(reader);
      VideoCodec.AudioPayloadType = (int)serializerInt.Deserialize(reader);
      VideoCodec.MetadataPayloadType = (int)serializerInt.Deserialize(reader);
      reader.ReadEndElement();
    }

    /// <summary>
    /// Writes the same sequence ReadXml reads; changing the order or count here requires the
    /// matching change there.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer) {
      var channelsXmlSerializable = Channels.Select((rtpChannel) => { return new RtpXmlChannel(rtpChannel); }).ToList();

      var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<RtpXmlChannel>));
      serializer.Serialize(writer, channelsXmlSerializable);

      var serializerParser = new System.Xml.Serialization.XmlSerializer(typeof(CodecSettings));
      serializerParser.Serialize(writer, VideoCodec.GetCodecSettings());

      var serializerInt = new System.Xml.Serialization.XmlSerializer(typeof(int));
      serializerInt.Serialize(writer, VideoCodec.VideoPayloadType);
      serializerInt.Serialize(writer, VideoCodec.AudioPayloadType);
      serializerInt.Serialize(writer, VideoCodec.MetadataPayloadType);
    }
  }

  /// <summary>
  /// Tracks one synchronization source. The extended sequence keeps the 16-bit sequence number in
  /// its low bits and a wrap count in its high bits.
  /// </summary>
  public class RtpStatistics {
    private readonly UInt32 ssrc;
    private UInt32 minExtendedSequence;
    private bool initialized;

    private UInt32 maxExtendedSequence;
    private double jitter;

    private NtpTimestamp lastArrival;
    private int lastTransit = -1;

    private UInt32 maxInterArrival;
    private UInt32 minInterArrival;
    private UInt32 packetsInInterval;
    private UInt32 lastRtpTimestamp;

    private NtpTimestamp referenceTime;
    private UInt32 referenceRtpTimestamp;

    private int cycles;
    private NtpTimestamp totalInterArrival;
    private UInt32 senderNtpSeconds;
    private UInt32 senderRtpTimestamp;
    private NtpTimestamp senderReportTime;
    private UInt32 intervalStartSequence;

    public RtpStatistics(UInt32 ssrc) {
      this.ssrc = ssrc;
    }

    public UInt32 GetSsrc() {
      return ssrc;
    }

    public UInt32 PacketsInInterval {
      get { return packetsInInterval; }
    }
    public UInt32 MinExtendedSequence {
      get { return minExtendedSequence; }
    }
    public int Cycles {
      get { return cycles; }
    }
    public UInt32 MaxExtendedSequence {
      get { return maxExtendedSequence; }
    }
    public UInt32 Jitter {
      get { return (UInt32)jitter; }
    }

    public UInt32 SenderNtpSeconds {
      get { return senderNtpSeconds; }
    }
    public UInt32 SenderRtpTimestamp {
      get { return senderRtpTimestamp; }
    }
    public NtpTimestamp SenderReportTime {
      get { return senderReportTime; }
    }
    public UInt32 IntervalStartSequence {
      get { return intervalStartSequence; }
    }
    public UInt32 Ssrc {
      get { return ssrc; }
    }

    /// <summary>
    /// Placing the first packet in cycle 1 (65536 | seq) leaves room to step back one cycle for
    /// packets that arrive before it without the unsigned value going below zero.
    /// </summary>
    private void Initialize(UInt32 sequenceNumber) {
      minExtendedSequence = 65536 | sequenceNumber;
      maxExtendedSequence = 65536 | sequenceNumber;
      initialized = true;
    }
    /// <summary>
    /// Compares 16-bit sequence numbers across wrap-around: a positive gap under 32768 counts as
    /// newer, and a negative gap below -32768 also counts as newer, as when 65534 is followed by 1.
    /// </summary>
    private bool IsNewer(UInt16 previous, UInt16 current) {
      int delta = current - previous;
      if (delta > 0) {
        return delta < (1 << 15);
      }
      if (delta < 0) {
        return delta < -(1 << 15);
      }
      return false;
    }

    /// <summary>
    /// The NTP seconds are moved to the 1970 epoch by subtracting 2208988800. The 32-bit fraction
    /// becomes microseconds through 15625 / 2^26, which equals 10^6 / 2^32, rounded to nearest; a
    /// fraction of 2^31 gives 500000 µs.
    /// </summary>
    public void UpdateSenderReport(UInt32 ntpSeconds, UInt32 ntpFraction, UInt32 rtpTimestamp) {
      senderNtpSeconds = ntpSeconds;
      senderRtpTimestamp = ntpFraction;
      senderReportTime = NtpTimestamp.Now();
      referenceRtpTimestamp = rtpTimestamp;
      referenceTime.Seconds = ntpSeconds - 2208988800;
      var fracPart = ntpFraction * 15625.0 / (1 << 26);
      referenceTime.Microseconds = (UInt32)(fracPart + 0.5);
    }

    /// <summary>
    /// Each call updates counters, the extended sequence range, arrival spacing, jitter and the
    /// projected wall-clock time, in that order.
    /// </summary>
    public void ProcessPacket(UInt16 sequenceNumber, UInt32 timestamp, int clockRate, bool computeJitter) {
      if (!initialized) {
        Initialize(sequenceNumber);
      }

      packetsInInterval++;
      cycles = Cycles + 1;

      // For example, with max 0x1FFFE and a new sequence of 1, the unsigned difference wraps to a
      // value of 32768 or more, so the high bits advance and the new max becomes 0x20001.
      UInt32 lowBits = maxExtendedSequence & 65535;
      UInt32 highBits = maxExtendedSequence & 4294901760;
      UInt32 sequenceDelta = (UInt32)(sequenceNumber - lowBits);
      if (IsNewer((UInt16)lowBits, sequenceNumber)) {
        if (sequenceDelta >= (1 << 15)) {
          highBits += (1 << 16);
        }
        var extendedSequence = highBits | sequenceNumber;
        if (extendedSequence > maxExtendedSequence) {
          maxExtendedSequence = extendedSequence;
        }
      }
      else if (Cycles > 1) {
        if ((int)sequenceDelta >= (1 << 15)) {
          highBits -= (1 << 16);
        }
        var extendedSequence = highBits | sequenceNumber;
        if (extendedSequence < minExtendedSequence) {
          minExtendedSequence = extendedSequence;
        }
      }

      var now = NtpTimestamp.Now();
      // An all-zero lastArrival marks the first packet, which has no previous arrival to measure
      // against.
      if (lastArrival.Seconds != 0 || lastArrival.Microseconds != 0) {
        var interArrival = (UInt32)((now.Seconds - lastArrival.Seconds) * 1000000 + (now.Microseconds - lastArrival.Microseconds));
        if (interArrival > maxInterArrival) {
          maxInterArrival = interArrival;
        }
        if (interArrival < minInterArrival) {
          minInterArrival = interArrival;
        }

        // Inter-arrival times are summed in microseconds and carried into seconds when they reach
        // one million.
        totalInterArrival.Microseconds += interArrival;
        if (totalInterArrival.Microseconds >= 1000000) {
          totalInterArrival.Seconds++;
          totalInterArrival.Microseconds -= 1000000;
        }
      }
      lastArrival = now;

      // Transit is the arrival time in clock units minus the RTP timestamp. The microsecond part
      // is rounded: at 90000 Hz and 500000 µs, (9e10 + 1e6) / 2e6 gives 45000. The first transit
      // seeds lastTransit so its difference is zero.
      if (computeJitter && timestamp != lastRtpTimestamp) {
        var transit = (int)((uint)(clockRate * now.Seconds) + (uint)((2.0 * clockRate * now.Microseconds + 1000000.0) / 2000000) - timestamp);
        if (lastTransit == -1) {
          lastTransit = transit;
        }

        var offslen = transit - lastTransit;
        lastTransit = transit;
        if (offslen < 0) {
          offslen = -offslen;
        }

        // Moves the estimate 1/16 of the way toward the new transit difference each time.
        jitter = Jitter + 0.0625 * (offslen - Jitter);
      }

      // With no sender report yet, the first packet's arrival becomes the reference.
      if (referenceTime.Seconds == 0 && referenceTime.Microseconds == 0) {
        referenceRtpTimestamp = timestamp;
        referenceTime = now;
      }
      uint seconds;
      uint microseconds;
      // Converts the signed timestamp change into seconds and shifts the reference by it. At 90000
      // Hz a change of 45000 adds 0.5 s, and a microsecond sum of one million or more carries into
      // seconds.
      var timeDiff = (double)(int)(timestamp - referenceRtpTimestamp) / clockRate;
      if (timeDiff >= 0.0) {
        seconds = (uint)(referenceTime.Seconds + timeDiff);
        microseconds = (uint)(referenceTime.Microseconds + (uint)((timeDiff - (uint)timeDiff) * 1000000));
        if (microseconds >= 1000000) {
          microseconds -= 1000000;
          seconds++;
        }
      }
      else {
        timeDiff = -timeDiff;
        seconds = (uint)(referenceTime.Seconds - timeDiff);
        microseconds = (uint)(referenceTime.Microseconds - (uint)((timeDiff - (uint)timeDiff) * 1000000));
        if ((int)microseconds < 0) {
          microseconds += 1000000;
          seconds--;
        }
      }

      // The projected time becomes the new reference, so each packet is measured from the one
      // before it.
      referenceRtpTimestamp = timestamp;
      referenceTime.Seconds = seconds;
      referenceTime.Microseconds = microseconds;
      lastRtpTimestamp = timestamp;
    }

    /// <summary>
    /// Starts a new interval at the current highest extended sequence and clears its packet count;
    /// the total cycle counter is not reset.
    /// </summary>
    public void ResetInterval() {
      packetsInInterval = 0;
      intervalStartSequence = maxExtendedSequence;
    }
  }
}
