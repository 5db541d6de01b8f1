/*
 * Pairs a byte buffer packet with its timestamp as plain fields.
 */
using System;
using Gardalor.IpDevices.Exceptions;
using Mp4Boxes;

namespace Mp4Boxes
{
    public class TimedPacket
    {
        public ByteBuffer Packet;
        public TimeSpan Timestamp;
    }
}
