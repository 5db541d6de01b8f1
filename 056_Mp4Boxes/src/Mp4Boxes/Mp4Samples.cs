using System;
using System.Collections.Generic;
using System.Text;
using Basic.Parsing.ContentLevel.Mp4Parser;

namespace Mp4Boxes
{
    /// <summary>One media sample: where its bytes are, its times and whether it is a sync (key) sample.</summary>
    public class SampleInfo
    {
        private BoxStream dataStream;
        private long offset;
        private int size;
        private uint duration;
        private ulong decodeTime;
        private ulong compositionTime;
        private uint descriptionIndex;
        private uint decodeTimeIndex;
        private bool sync;

        public SampleInfo()
        {
        }

        public SampleInfo(BoxStream stream, long offset, int size, uint duration, uint compositionOffset, ulong dts, uint descriptionIndex, bool isSync)
        {
            dataStream = stream;
            this.offset = offset;
            this.size = size;
            this.duration = duration;
            decodeTime = dts;
            compositionTime = dts + compositionOffset;
            this.descriptionIndex = descriptionIndex;
            sync = isSync;
        }

        public BoxStream GetDataStream() => dataStream;

        public void SetDataStream(BoxStream value) => dataStream = value;

        public long GetOffset() => offset;

        public void SetOffset(long value) => offset = value;

        public int GetSize() => size;

        public void SetSize(int value) => size = value;

        public uint Duration() => duration;

        public void SetDuration(uint value) => duration = value;

        public ulong Dts() => decodeTime;

        public void SetDecodeTime(ulong value) => decodeTime = value;

        public ulong GetCompositionTime() => compositionTime;

        public void SetCompositionTime(ulong value) => compositionTime = value;

        public uint GetDescriptionIndex() => descriptionIndex;

        public void SetDescriptionIndex(uint value) => descriptionIndex = value;

        public uint GetDecodeTimeIndex() => decodeTimeIndex;

        public void SetDecodeTimeIndex(uint value) => decodeTimeIndex = value;

        public bool IsSync() => sync;

        public void SetSync(bool value) => sync = value;

        /// <summary>Reads the sample's bytes from its stream.</summary>
        public byte[] ReadData()
        {
            long position = dataStream.GetPosition();
            dataStream.SetPosition(offset);
            byte[] data = dataStream.ReadBytes(size);
            dataStream.SetPosition(position);
            return data;
        }
    }

    /// <summary>
    /// A source of samples and their sample descriptions. Subclasses give one of each pair of forms
    /// (GetSample or GetSampleInfo, GetBox or GetSampleEntry, SampleCount or GetSampleCount,
    /// BoxCount or GetSampleDescriptionCount); the other form answers through it.
    /// </summary>
    public abstract class SampleSource
    {
        public virtual SampleInfo GetSample(int index) => GetSampleInfo(index);

        public virtual SampleInfo GetSampleInfo(int index) => GetSample(index);

        public virtual SampleEntryBase GetBox(int index) => GetSampleEntry(index);

        public virtual SampleEntryBase GetSampleEntry(int index) => GetBox(index);

        public virtual int SampleCount() => GetSampleCount();

        public virtual int GetSampleCount() => SampleCount();

        public virtual int BoxCount() => GetSampleDescriptionCount();

        public virtual int GetSampleDescriptionCount() => BoxCount();

        /// <summary>The nearest sync sample at or before (backward) or at or after the index.</summary>
        public virtual uint FindSyncSample(uint index, bool backward)
        {
            int count = SampleCount();
            if (backward)
            {
                for (int i = (int)Math.Min(index, (uint)Math.Max(count - 1, 0)); i >= 0; i--)
                {
                    if (GetSample(i).IsSync())
                    {
                        return (uint)i;
                    }
                }

                return 0;
            }

            for (uint i = index; i < count; i++)
            {
                if (GetSample((int)i).IsSync())
                {
                    return i;
                }
            }

            return (uint)count;
        }

        public virtual void GetChunkPosition(uint sampleIndex, out uint chunk, out uint position)
        {
            throw new NotSupportedException();
        }

        public virtual uint FindSampleByTime(ulong time)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A visual sample entry (ISO/IEC 14496-12 VisualSampleEntry): size of the picture, resolution,
    /// compressor name and depth, then child boxes such as avcC.
    /// </summary>
    public abstract class SampleEntryBase2 : SampleEntryBase
    {
        private ushort width;
        private ushort height;
        private ushort depth = 0x18;
        private string compressorName = string.Empty;
        private ushort frameCount = 1;
        private uint horizontalResolution = 0x00480000;
        private uint verticalResolution = 0x00480000;

        protected SampleEntryBase2(uint size, uint type, BoxStream stream, BoxParser parser) : base(size, type, stream, parser)
        {
        }

        protected SampleEntryBase2(uint type, ushort width, ushort height, ushort depth, string compressorName) : base(86, type)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.compressorName = compressorName ?? string.Empty;
        }

        public override uint GetContentSize()
        {
            return base.GetContentSize() + 70;
        }

        public override void ReadContent(BoxStream stream)
        {
            base.ReadContent(stream);
            stream.ReadBytes(16);
            width = stream.ReadUInt16();
            height = stream.ReadUInt16();
            horizontalResolution = stream.ReadUInt32();
            verticalResolution = stream.ReadUInt32();
            stream.ReadUInt32();
            frameCount = stream.ReadUInt16();
            byte[] name = stream.ReadBytes(32);
            compressorName = Encoding.UTF8.GetString(name, 1, Math.Min(name[0], (byte)31));
            depth = stream.ReadUInt16();
            stream.ReadUInt16();
        }

        protected override void WriteBody(BoxStream stream)
        {
            base.WriteBody(stream);
            stream.WriteBytes(new byte[16], 16);
            stream.WriteUInt16(width);
            stream.WriteUInt16(height);
            stream.WriteUInt32(horizontalResolution);
            stream.WriteUInt32(verticalResolution);
            stream.WriteUInt32(0);
            stream.WriteUInt16(frameCount);
            byte[] name = new byte[32];
            byte[] text = Encoding.UTF8.GetBytes(compressorName);
            int length = Math.Min(text.Length, 31);
            name[0] = (byte)length;
            Buffer.BlockCopy(text, 0, name, 1, length);
            stream.WriteBytes(name, 32);
            stream.WriteUInt16(depth);
            stream.WriteUInt16(0xFFFF);
        }

        public ushort GetWidth() => width;

        public ushort GetHeight() => height;

        public ushort GetDepth() => depth;

        public string GetCompressorName() => compressorName;
    }

    /// <summary>The MPEG-4 ES descriptor: stream id, flags and the decoder config and SL config descriptors.</summary>
    public class EsDescriptor : Mp4Descriptor
    {
        private readonly ushort esId;
        private readonly byte flags;
        private readonly List<Mp4Descriptor> subDescriptors = new List<Mp4Descriptor>();

        public EsDescriptor(BoxStream stream, uint headerSize, uint length) : base(Mp4DescriptorTag.ES, headerSize, length)
        {
            long start = stream.GetPosition();
            esId = stream.ReadUInt16();
            flags = stream.ReadByte();
            if ((flags & 0x80) != 0)
            {
                stream.ReadUInt16();
            }

            if ((flags & 0x40) != 0)
            {
                byte urlLength = stream.ReadByte();
                stream.ReadBytes(urlLength);
            }

            if ((flags & 0x20) != 0)
            {
                stream.ReadUInt16();
            }

            long position = stream.GetPosition();
            LimitedStream limited = new LimitedStream(stream, position, length - (position - start));
            DescriptorReader reader = new DescriptorReader();
            Mp4Descriptor descriptor;
            while ((descriptor = reader.ReadDescriptor(limited)) != null)
            {
                subDescriptors.Add(descriptor);
            }
        }

        public ushort GetEsId() => esId;

        public DecoderConfigDescriptor GetDecoderConfig()
        {
            return (DecoderConfigDescriptor)subDescriptors.Find(d => d is DecoderConfigDescriptor);
        }

        public override void Write(BoxStream writer)
        {
            writer.WriteUInt16(esId);
            writer.WriteByte((byte)(flags & 0x1F));
            foreach (Mp4Descriptor descriptor in subDescriptors)
            {
                descriptor.Write2(writer);
            }
        }
    }

    /// <summary>The SL config descriptor: one byte naming a predefined sync layer.</summary>
    public class SlConfigDescriptor : Mp4Descriptor
    {
        private readonly byte predefined;

        public SlConfigDescriptor(BoxStream stream, uint headerSize, uint length) : base(Mp4DescriptorTag.SL_CONFIG, headerSize, length)
        {
            predefined = stream.ReadByte();
        }

        public byte GetPredefined() => predefined;

        public override void Write(BoxStream writer)
        {
            writer.WriteByte(predefined);
        }
    }
}
