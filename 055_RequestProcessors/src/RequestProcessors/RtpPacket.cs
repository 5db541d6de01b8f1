/*
 * Holds RTP header fields and a payload segment. It serializes them as an RTSP interleaved frame:
 * a four-byte prefix ('$', channel and a 16-bit big-endian length), then a fixed 12-byte RTP
 * header and the payload. Dispose and CreateReferencedCopy both work through the payload segment.
 */
using System;

namespace RequestProcessors
{
    public class RtpPacket : Gardalor.IReferencedData, IDisposable
    {
        #region Constructors
        public RtpPacket(byte payloadType, bool marker, ushort sequenceNumber, uint timestamp, uint ssrc, RequestProcessors.ByteSegment payload)
        {
            PayloadType = payloadType;
            Marker = marker;
            SequenceNumber = sequenceNumber;
            Timestamp = timestamp;
            Ssrc = ssrc;
            // The payload is stored as the segment returned by ShareSegment, and Dispose disposes
            // that stored segment.
            Payload = payload.ShareSegment();
        }
        #endregion

        #region Protected or public
        public byte ExtraFlags;
        public bool HasExtension;
        public bool HasPadding;
        public byte CsrcCount;
        public bool Marker;
        public readonly byte PayloadType;
        public readonly ushort SequenceNumber;
        public uint Timestamp;
        public uint Ssrc;
        public RequestProcessors.ByteSegment Payload;
        /// <summary>
        /// ToInterleavedBuffer does not read this field and always writes a 12-byte header.
        /// </summary>
        public int HeaderSize = 12;
        #endregion

        #region Public Methods
        public void Dispose()
        {
            // The empty using block disposes Payload and does nothing when it is null.
            using (Payload) { }
        }
        public Gardalor.IReferencedData CreateReferencedCopy()
        {
            // The copy passes Payload through the constructor, so the copy holds its own
            // ShareSegment result.
            return new RtpPacket(PayloadType, Marker, SequenceNumber,
                Timestamp, Ssrc, Payload)
            {
                ExtraFlags = ExtraFlags,
                HasExtension = HasExtension,
                HasPadding = HasPadding,
                CsrcCount = CsrcCount,
                HeaderSize = HeaderSize
            };
        }
        public RequestProcessors.ByteSegment ToInterleavedBuffer(Logging.BufferAllocator allocator, byte channel)
        {
            // The length covers the RTP header and payload but not the four-byte prefix. For
            // example, a 1440-byte payload gives 1452, written as 0x05 and 0xAC.
            var length = 12 + Payload.GetLength();
            int padding = 0;
            // The caller owns the returned buffer.
            var buffer = allocator.Allocate(4 + length);
            buffer.SetAt(0, (byte)36);
            buffer.SetAt(1, channel);
            buffer.SetAt(2, (byte)(length >> 8));
            buffer.SetAt(3, (byte)length);
            // 128 means version 2 with no padding, extension or CSRC entries. ExtraFlags,
            // HasExtension, HasPadding and CsrcCount are not written.
            buffer.SetAt(4, padding == 0 ? (byte)128 : (byte)160);
            // The payload type fills the low seven bits, and the marker then sets the top bit.
            buffer.SetAt(5, (byte)(PayloadType & 127));
            if (Marker) buffer.SetAt(5, (byte)(buffer[5] | 128));
            // The sequence number, timestamp and SSRC are written big-endian.
            buffer.SetAt(6, (byte)(SequenceNumber >> 8));
            buffer.SetAt(7, (byte)SequenceNumber);
            buffer.SetAt(8, (byte)(Timestamp >> 24));
            buffer.SetAt(9, (byte)(Timestamp >> 16));
            buffer.SetAt(10, (byte)(Timestamp >> 8));
            buffer.SetAt(11, (byte)Timestamp);
            buffer.SetAt(12, (byte)(Ssrc >> 24));
            buffer.SetAt(13, (byte)(Ssrc >> 16));
            buffer.SetAt(14, (byte)(Ssrc >> 8));
            buffer.SetAt(15, (byte)Ssrc);
            // The payload starts after the 4-byte prefix and the 12-byte header.
            Buffer.BlockCopy(Payload.GetBuffer(), Payload.GetOffset(), buffer.GetBuffer(), buffer.GetOffset() + 12 + 4, Payload.GetLength());
            if (padding > 0) buffer.SetAt(buffer.GetLength() - 1, (byte)padding);
            return buffer;
        }
        #endregion

        public static int DefaultBufferSize = 72;
        public static int RtpHeaderLength = 12;
    }
}
