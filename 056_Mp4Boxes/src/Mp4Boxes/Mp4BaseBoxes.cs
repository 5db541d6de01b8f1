using System;
using System.Collections.Generic;
using System.IO;
using Basic.Parsing.ContentLevel.Mp4Parser;

namespace Basic.Parsing.ContentLevel.Mp4Parser
{
    public enum Mp4DescriptorTag : byte
    {
        OD = 0x01,
        IOD = 0x02,
        ES = 0x03,
        DECODER_CONFIG = 0x04,
        DECODER_SPECIFIC_INFO = 0x05,
        SL_CONFIG = 0x06,
        ES_ID_INC = 0x0E,
        ES_ID_REF = 0x0F,
        MP4_IOD = 0x10,
        MP4_OD = 0x11
    }

    public enum Mp4ObjectTypeIndication : byte
    {
        FORBIDDEN = 0x00,
        MPEG4_SYSTEM = 0x01,
        MPEG4_VISUAL = 0x20,
        AVC = 0x21,
        HEVC = 0x23,
        MPEG4_AUDIO = 0x40,
        MPEG2_VISUAL_MAIN = 0x61,
        MPEG2_AAC_AUDIO_LC = 0x67,
        MPEG1_AUDIO = 0x6B,
        JPEG = 0x6C
    }

    public enum Mp4Mpeg4AudioObjectType
    {
        Null = 0,
        AacMain = 1,
        AacLc = 2,
        AacSsr = 3,
        AacLtp = 4,
        Sbr = 5,
        AacScalable = 6,
        ErAacLc = 17,
        ErAacLd = 23,
        Ps = 29,
        Escape = 31,
        Layer1 = 32,
        Layer2 = 33,
        Layer3 = 34,
        AacEld = 39
    }
}

namespace Mp4Boxes
{
    /// <summary>
    /// A box with a one-byte version and 24-bit flags after the header (ISO/IEC 14496-12 FullBox).
    /// </summary>
    public abstract class FullBox : Atom
    {
        private uint version;
        private uint flags;

        protected FullBox(uint size, uint type) : base(size, type)
        {
        }

        protected FullBox(uint size, uint type, ulong largeSize, uint version, uint flags) : base(size, type, largeSize)
        {
            this.version = version;
            this.flags = flags;
        }

        protected FullBox(uint size, uint type, ulong largeSize, BoxStream stream) : base(size, type, largeSize)
        {
            uint word = stream.ReadUInt32();
            version = word >> 24;
            flags = word & 0xFFFFFF;
        }

        public override int GetHeaderSize()
        {
            return base.GetHeaderSize() + 4;
        }

        public override void WriteContent(BoxStream stream)
        {
            stream.WriteUInt32((version << 24) | (flags & 0xFFFFFF));
            Write(stream);
        }

        public virtual void Write(BoxStream stream)
        {
            WritePayload(stream);
        }

        public virtual void WritePayload(BoxStream stream)
        {
            WriteBody(stream);
        }

        public virtual void WriteBody(BoxStream stream)
        {
        }

        public uint Version()
        {
            return version;
        }

        public uint GetVersion()
        {
            return version;
        }

        public uint GetBoxVersion()
        {
            return version;
        }

        public void SetBoxVersion(uint value)
        {
            version = value;
        }

        public uint Flags()
        {
            return flags;
        }

        public void SetBoxFlags(uint value)
        {
            flags = value;
        }
    }

    /// <summary>
    /// A container box whose children are read through the parser; looks children up by type or by path.
    /// </summary>
    public class ContainerBox15 : Mp4ContainerBox
    {
        public ContainerBox15(uint size, uint type) : base(size, type)
        {
        }

        public ContainerBox15(uint size, uint type, ulong largeSize, BoxStream stream, BoxParser parser) : base(size, type, largeSize, stream, parser)
        {
        }

        public T GetChild<T>(uint type) where T : Atom
        {
            return FindChild<T>(type);
        }

        public T FindChild<T>(string path) where T : Atom
        {
            return GetByPath<T>(path);
        }

        public void AddChild(Atom box)
        {
            AddBox(box);
        }
    }

    /// <summary>
    /// The fields every sample entry starts with: six reserved bytes and the data reference index; then child boxes.
    /// </summary>
    public abstract class SampleEntryBase : ContainerBox15
    {
        private ushort dataReferenceIndex = 1;

        protected SampleEntryBase(uint size, uint type) : base(size, type)
        {
        }

        protected SampleEntryBase(uint size, uint type, BoxStream stream, BoxParser parser) : base(size, type)
        {
            ReadContent(stream);
            ReadChildren(stream, parser, size - GetHeaderSize() - GetContentSize());
        }

        public virtual uint GetContentSize()
        {
            return 8;
        }

        public virtual void ReadContent(BoxStream stream)
        {
            stream.ReadBytes(6);
            dataReferenceIndex = stream.ReadUInt16();
        }

        public virtual void ReadBody(BoxStream stream)
        {
            ReadContent(stream);
        }

        protected override void WriteBeforeChildren(BoxStream writer)
        {
            WriteBody(writer);
        }

        protected virtual void WriteBody(BoxStream stream)
        {
            stream.WriteBytes(new byte[6], 6);
            stream.WriteUInt16(dataReferenceIndex);
        }

        public ushort GetDataReferenceIndex()
        {
            return dataReferenceIndex;
        }

        public void SetDataReferenceIndex(ushort value)
        {
            dataReferenceIndex = value;
        }
    }

    /// <summary>
    /// A stream window over another box stream: reads see only count bytes from start.
    /// </summary>
    public class LimitedStream : BoxStream
    {
        public LimitedStream(BoxStream source, long start, long count) : base(new WindowStream(source.GetStream(), start, count))
        {
        }

        private sealed class WindowStream : Stream
        {
            private readonly Stream inner;
            private readonly long start;
            private readonly long length;
            private long position;

            public WindowStream(Stream inner, long start, long length)
            {
                this.inner = inner;
                this.start = start;
                this.length = length;
            }

            public override bool CanRead => true;
            public override bool CanSeek => true;
            public override bool CanWrite => false;
            public override long Length => length;

            public override long Position
            {
                get { return position; }
                set { position = value; }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                long left = length - position;
                if (left <= 0)
                {
                    return 0;
                }

                inner.Position = start + position;
                int n = inner.Read(buffer, offset, (int)Math.Min(count, left));
                position += n;
                return n;
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                position = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? position + offset : length + offset;
                return position;
            }

            public override void Flush()
            {
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            protected override void Dispose(bool disposing)
            {
            }
        }
    }
}
