using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Mp4Boxes
{
    /// <summary>
    /// Base class for RTCP packets
    /// </summary>
    public abstract class RtcpPacket
    {
        /// <summary>
        /// Padding flag
        /// </summary>
        public int Padding;

        /// <summary>
        /// Type of package data
        /// </summary>
        protected int PacketType;

        /// <summary>
        /// Protocol version
        /// </summary>
        public int Version = 2;

        /// <summary>
        /// Packet type
        /// </summary>
        public int GetPacketType()
        {
            return PacketType;
        }

        /// <summary>
        /// Number of records in a packet
        /// </summary>
        public abstract int GetItemCount();

        public abstract void SetItemCount(int count);

        /// <summary>
        /// The size of the packet, in bytes
        /// </summary>
        public virtual int GetByteLength()
        {
            return 4;
        }

        protected abstract void ReadBody(PacketReader reader);

        /// <summary>
        /// Reads a packet of the matching type from the stream
        /// </summary>
        public static RtcpPacket Parse(Stream stream)
        {
            PacketReader reader = new PacketReader(ByteOrderSource.GetBigEndian(), stream);

            long position = stream.Position;

            var header = reader.ReadByte();
            int version = header >> 6;
            int padding = (header >> 5) & 1;
            int itemCount = header & 0x1F;

            int packetType = reader.ReadByte();

            int length = reader.ReadUInt16();

            RtcpPacket packet;

            if (packetType == 200)
            {
                packet = new SenderReportPacket();
            }
            else if (packetType == 201)
            {
                packet = new ReceiverReportPacket();
            }
            else if (packetType == 202)
            {
                packet = new SdesPacket();
            }
            else
            {
                if (packetType != 203)
                {
                    throw new Exception(string.Format("Unknown RTCP type, code - {0}", packetType));
                }

                packet = new RtcpByePacket();
            }

            packet.Version = version;

            packet.Padding = padding;

            packet.SetItemCount(itemCount);

            packet.ReadBody(reader);

            stream.Position = position + (length + 1) * 4;

            return packet;
        }
    }

    /// <summary>
    /// Report block
    /// </summary>
    public class ReportBlock
    {
        public uint SourceSsrc;

        /// <summary>
        /// Loss Fraction
        /// </summary>
        public int FractionLost;

        /// <summary>
        /// Cumulative number of packets lost
        /// </summary>
        public int CumulativeLost;

        /// <summary>
        /// Extended highest sequence number received
        /// </summary>
        public uint HighestSequence;

        /// <summary>
        /// Jitter
        /// </summary>
        public uint Jitter;

        public uint LastSenderReport;

        public uint DelaySinceLastSenderReport;

        /// <summary>
        /// Size of the block in bytes
        /// </summary>
        public int GetSerializedSize()
        {
            return 24;
        }
    }

    /// <summary>
    /// SR - Sender Reports
    /// </summary>
    public class SenderReportPacket : RtcpPacket
    {
        /// <summary>
        /// SSRC - Synchronized Source Identifier (sender of SR - Sender Reports)
        /// </summary>
        public uint Ssrc;

        /// <summary>
        /// The timestamp in NTP format - Time in UTC, when the SR was generated (indicates when the instant in time, the first 32 bits)
        /// </summary>
        public uint NtpSeconds;

        /// <summary>
        /// The timestamp in NTP format - Time in UTC, when the SR-generated (indicates when the instant in time, the latter 32 bits)
        /// </summary>
        public uint NtpFraction;

        /// <summary>
        /// The timestamp in RTP format corresponding to the 32 bits of NTP timestamp
        /// </summary>
        public uint RtpTimestamp;

        /// <summary>
        /// Number of packets sent by the source
        /// </summary>
        public int PacketCount;

        /// <summary>
        /// Number of bytes sent by the source
        /// </summary>
        public int OctetCount;

        /// <summary>
        /// RTCP Receiver Report blocks
        /// </summary>
        public ReportBlock[] ReportBlocks;

        public SenderReportPacket()
        {
            PacketType = 200;
        }

        /// <summary>
        /// Number of records in a packet
        /// </summary>
        public override int GetItemCount()
        {
            if (ReportBlocks == null)
            {
                return 0;
            }
            return ReportBlocks.Length;
        }

        public override int GetByteLength() => base.GetByteLength() + 20 + ((ReportBlocks != null) ? ReportBlocks.Sum((ReportBlock x) =>
        {
            return x.GetSerializedSize();
        }) : 0);

        public override void SetItemCount(int count)
        {
            ReportBlocks = new ReportBlock[count];
        }

        protected override void ReadBody(PacketReader reader)
        {
            Ssrc = reader.ReadUInt32();

            NtpSeconds = reader.ReadUInt32();

            NtpFraction = reader.ReadUInt32();

            RtpTimestamp = reader.ReadUInt32();

            PacketCount = reader.ReadInt32();

            OctetCount = reader.ReadInt32();

            ReportBlock[] blocks = new ReportBlock[GetItemCount()];

            for (int i = 0; i < GetItemCount(); i++)
            {
                ReportBlock block = new ReportBlock();

                block.SourceSsrc = reader.ReadUInt32();

                int lossInfo = reader.ReadInt32();

                block.FractionLost = (lossInfo >> 24) & 0xFF;

                block.CumulativeLost = lossInfo & 0xFFFFFF;

                block.HighestSequence = reader.ReadUInt32();

                block.Jitter = reader.ReadUInt32();

                block.LastSenderReport = reader.ReadUInt32();

                block.DelaySinceLastSenderReport = reader.ReadUInt32();

                blocks[i] = block;
            }

            ReportBlocks = blocks;
        }
    }

    /// <summary>
    /// RR - Receiver Reports
    /// </summary>
    public class ReceiverReportPacket : RtcpPacket
    {
        /// <summary>
        /// SSRC of the sender of this report
        /// </summary>
        public uint ReporterSsrc;

        /// <summary>
        /// Report blocks
        /// </summary>
        public ReportBlock[] ReportBlocks;

        public ReceiverReportPacket()
        {
            PacketType = 201;
        }

        public ReceiverReportPacket(uint reporterSsrc, ReportBlock[] reportBlocks)
        {
            PacketType = 201;

            ReporterSsrc = reporterSsrc;

            ReportBlocks = reportBlocks;
        }

        /// <summary>
        /// Number of records in a packet
        /// </summary>
        public override int GetItemCount()
        {
            if (ReportBlocks == null)
            {
                return 0;
            }
            return ReportBlocks.Length;
        }

        public override int GetByteLength() => base.GetByteLength() + 4 + ((ReportBlocks != null) ? ReportBlocks.Sum((ReportBlock x) =>
        {
            return x.GetSerializedSize();
        }) : 0);

        public override void SetItemCount(int count)
        {
            ReportBlocks = new ReportBlock[count];
        }

        protected override void ReadBody(PacketReader reader)
        {
        }

        /// <summary>
        /// Save this package to the stream
        /// </summary>
        public void WriteTo(Stream stream)
        {
            PacketWriter writer = new PacketWriter(ByteOrderSource.GetBigEndian(), stream);

            writer.WriteByte((byte)((Version << 6) | (Padding << 5) | (GetItemCount() & 0x1F)));

            writer.WriteByte((byte)GetPacketType());

            writer.WriteUInt16((ushort)(GetByteLength() / 4 - 1));

            writer.WriteUInt32(ReporterSsrc);

            ReportBlock[] blocks = ReportBlocks;

            foreach (ReportBlock block in blocks)
            {
                writer.WriteUInt32(block.SourceSsrc);

                writer.WriteInt32((block.FractionLost << 24) | block.CumulativeLost);

                writer.WriteUInt32(block.HighestSequence);

                writer.WriteUInt32(block.Jitter);

                writer.WriteUInt32(block.LastSenderReport);

                writer.WriteUInt32(block.DelaySinceLastSenderReport);
            }
        }
    }

    public abstract class SdesItem
    {
        /// <summary>
        /// Size of the item in bytes
        /// </summary>
        public abstract int GetByteLength();

        protected abstract void ReadBody(PacketReader reader);

        public static SdesItem ReadItem(PacketReader reader)
        {
            int itemType = reader.ReadByte();

            switch (itemType)
            {
                case 1:
                    {
                        CnameSdesItem item = new CnameSdesItem();

                        item.ReadBody(reader);

                        return item;
                    }
                default:
                    if (itemType != 0)
                    {
                        int length = reader.ReadByte();

                        reader.ReadBytes(length);

                        return ReadItem(reader);
                    }
                    return null;
            }
        }

        /// <summary>
        /// Save this block to the Stream
        /// </summary>
        public abstract void WriteTo(Stream stream);
    }

    /// <summary>
    /// SDES CNAME blocks
    /// </summary>
    public class CnameSdesItem : SdesItem
    {
        /// <summary>
        /// Value CNAME-Blocks
        /// </summary>
        public string CanonicalName;

        public CnameSdesItem()
        {
        }

        public CnameSdesItem(string canonicalName)
        {
            CanonicalName = canonicalName;
        }

        public override int GetByteLength() => (2 + (Math.Min(Encoding.UTF8.GetByteCount(CanonicalName), 255) + 1 + 3)) / 4 * 4;

        protected override void ReadBody(PacketReader reader)
        {
            int count = reader.ReadByte();

            byte[] bytes = reader.ReadBytes(count);

            int terminator = Array.IndexOf(bytes, (byte)0);

            CanonicalName = Encoding.UTF8.GetString(bytes, 0, (terminator == -1) ? bytes.Length : terminator);
        }

        public override void WriteTo(Stream stream)
        {
            int length = Math.Min(Encoding.UTF8.GetByteCount(CanonicalName), 255);

            byte[] bytes = Encoding.UTF8.GetBytes(CanonicalName);

            stream.WriteByte(1);

            stream.WriteByte((byte)length);

            stream.Write(bytes, 0, length);

            int paddingLength = GetByteLength() - 2 - bytes.Length;

            for (int i = 0; i < paddingLength; i++)
            {
                stream.WriteByte(0);
            }
        }
    }

    /// <summary>
    /// SDES; Sources Description
    /// </summary>
    public class SdesPacket : RtcpPacket
    {
        /// <summary>
        /// SDES chunks, one per source
        /// </summary>
        public ModbusPacket[] Chunks;

        public SdesPacket()
        {
            PacketType = 202;
        }

        /// <summary>
        /// Number of records in a packet
        /// </summary>
        public override int GetItemCount()
        {
            if (Chunks == null)
            {
                return 0;
            }
            return Chunks.Length;
        }

        public override int GetByteLength() => base.GetByteLength() + ((Chunks != null) ? Chunks.Sum((ModbusPacket x) =>
        {
            return x.ByteCount;
        }) : 0);

        public override void SetItemCount(int count)
        {
            Chunks = new ModbusPacket[count];
        }

        protected override void ReadBody(PacketReader reader)
        {
            List<SdesItem> list = new List<SdesItem>();

            for (int i = 0; i < Chunks.Length; i++)
            {
                ModbusPacket chunk = new ModbusPacket();

                chunk.Identifier = reader.ReadUInt32();

                SdesItem item;

                while (reader.GetStream().Position < reader.GetStream().Length && (item = SdesItem.ReadItem(reader)) != null)
                {
                    list.Add(item);
                }

                chunk.Elements = list.ToArray();

                list.Clear();

                Chunks[i] = chunk;

                reader.GetStream().Position = (reader.GetStream().Position + 3) / 4 * 4;
            }
        }

        /// <summary>
        /// Save this package to the stream
        /// </summary>
        public void WriteTo(Stream stream)
        {
            PacketWriter writer = new PacketWriter(ByteOrderSource.GetBigEndian(), stream);

            writer.WriteByte((byte)((Version << 6) | (Padding << 5) | (GetItemCount() & 0x1F)));

            writer.WriteByte((byte)GetPacketType());

            writer.WriteUInt16((ushort)(GetByteLength() / 4 - 1));

            if (Chunks != null)
            {
                ModbusPacket[] chunks = Chunks;

                foreach (ModbusPacket chunk in chunks)
                {
                    chunk.WriteTo(stream);
                }
            }
        }
    }

    /// <summary>
    /// BYE - Good Bye
    /// </summary>
    public class RtcpByePacket : RtcpPacket
    {
        /// <summary>
        /// Identifiers of the sources that are leaving
        /// </summary>
        private uint[] sourceIds;

        private string reason = string.Empty;

        public RtcpByePacket()
        {
            PacketType = 203;
        }

        /// <summary>
        /// Number of records in a packet
        /// </summary>
        public override int GetItemCount()
        {
            if (sourceIds == null)
            {
                return 0;
            }
            return sourceIds.Length;
        }

        public override void SetItemCount(int count)
        {
            sourceIds = new uint[count];
        }

        /// <summary>
        /// Reason for leaving
        /// </summary>
        public string GetReason()
        {
            return reason;
        }

        private void SetReason(string value)
        {
            reason = value;
        }

        protected override void ReadBody(PacketReader reader)
        {
            for (int i = 0; i < GetItemCount(); i++)
            {
                sourceIds[i] = reader.ReadUInt32();
            }

            try
            {
                using (ArchiveReadContext.BufferPool pool = SettingsProvider.GetSettings().CreateBufferPool(16777216L, 524288))
                {
                    byte length = reader.ReadByte();

                    using ArchiveReadContext.ByteBuffer reasonBuffer = pool.Rent(length);

                    reader.Read(reasonBuffer.GetArray(), reasonBuffer.GetOffset(), reasonBuffer.GetLength());

                    SetReason(Encoding.UTF8.GetString(reasonBuffer.GetArray(), reasonBuffer.GetOffset(), reasonBuffer.GetLength()));
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Error in filling RTCP Bye Packet");
            }
        }
    }
}
