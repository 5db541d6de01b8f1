using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mp4Boxes;

/// <summary>stsd: the sample descriptions of a track (version, flags, entry count, then the entries).</summary>
public class SampleDescriptionBox : Mp4Boxes.SampleDescriptionBox
{
    private uint versionAndFlags;

    public SampleDescriptionBox(uint size, BoxStream stream, BoxParser parser) : base(size, BoxTypes.StsdType)
    {
        versionAndFlags = stream.ReadUInt32();
        stream.ReadUInt32();
        ReadChildren(stream, parser, size - GetHeaderSize() - 8);
    }

    protected override void WriteBeforeChildren(BoxStream writer)
    {
        writer.WriteUInt32(versionAndFlags);
        writer.WriteUInt32((uint)GetChildren().Count);
    }
}

namespace Mp4Boxes
{
    public partial class SampleDescriptionBox
    {
        protected SampleDescriptionBox(uint size, uint type) : base(size, type)
        {
        }

        public List<Atom> GetEntries()
        {
            return GetChildren();
        }

        public SampleEntryBase GetSampleEntry(int index)
        {
            return index >= 0 && index < GetChildren().Count ? GetChildren()[index] as SampleEntryBase : null;
        }

        public List<Atom> CodecBoxes()
        {
            return GetChildren();
        }

        /// <summary>The trak children of a moov box.</summary>
        public List<ContainerBox02> GetTrackBoxes()
        {
            return GetSampleEntries();
        }
    }

    /// <summary>The top-level boxes of an MP4 file.</summary>
    public class Mp4FileBox
    {
        private readonly List<Atom> boxes;

        public Mp4FileBox(List<Atom> boxes)
        {
            this.boxes = boxes;
        }

        /// <summary>The moov box, or null.</summary>
        public SampleDescriptionBox GetMoovBox()
        {
            return boxes.OfType<SampleDescriptionBox>().FirstOrDefault(b => b.GetTypeCode() == BoxTypes.MoovType);
        }
    }

    public partial class BoxParser
    {
        private readonly List<Atom> topLevelBoxes;

        public BoxParser()
        {
        }

        /// <summary>Reads every top-level box of the stream.</summary>
        public BoxParser(BoxStream stream)
        {
            topLevelBoxes = new List<Atom>();
            stream.SetPosition(0);
            Atom box;
            while ((box = ReadBox(stream)) != null)
            {
                topLevelBoxes.Add(box);
            }
        }

        public List<Atom> GetBoxes()
        {
            return topLevelBoxes;
        }

        public Mp4FileBox GetFileBox()
        {
            return new Mp4FileBox(topLevelBoxes);
        }
    }

    /// <summary>A box whose payload is kept as bytes and written back unchanged.</summary>
    public class DataAtom : Atom
    {
        private readonly byte[] payload;

        public DataAtom(uint size, uint type, BoxStream stream) : base(size, type)
        {
            payload = stream.ReadBytes((int)Math.Max(0, (long)size - 8));
        }

        public byte[] GetPayload() => payload;

        public override void WriteContent(BoxStream stream)
        {
            stream.WriteBytes(payload, payload.Length);
        }
    }

    /// <summary>A full box whose payload after version and flags is kept as bytes.</summary>
    public class DataFullBox : FullBox
    {
        private readonly byte[] payload;

        public DataFullBox(uint size, uint type, BoxStream stream) : base(size, type, 0, stream)
        {
            payload = stream.ReadBytes((int)Math.Max(0, (long)size - 12));
        }

        public byte[] GetPayload() => payload;

        public override void Write(BoxStream stream)
        {
            stream.WriteBytes(payload, payload.Length);
        }
    }

    /// <summary>hdlr: the handler type of a track (vide, soun, ...).</summary>
    public class HandlerBox : DataFullBox
    {
        public HandlerBox(uint size, BoxStream stream) : base(size, BoxTypes.HdlrType, stream)
        {
        }

        public uint GetHandlerType()
        {
            return GetPayload().Length >= 8 ? FourCc.ReadBigEndianUInt32(GetPayload(), 4) : 0;
        }
    }

    /// <summary>tkhd: track id, duration, volume and picture size.</summary>
    public class LeafBox04 : DataFullBox
    {
        private readonly uint trackId;
        private readonly ushort volume;
        private readonly uint width;
        private readonly uint height;

        public LeafBox04(uint size, BoxStream stream) : base(size, BoxTypes.TkhdType, stream)
        {
            byte[] p = GetPayload();
            int timesLength = Version() == 1 ? 16 : 8;
            trackId = FourCc.ReadBigEndianUInt32(p, timesLength);
            int volumeOffset = timesLength + 4 + 4 + (Version() == 1 ? 8 : 4) + 8 + 2 + 2;
            volume = (ushort)((p[volumeOffset] << 8) | p[volumeOffset + 1]);
            int sizeOffset = volumeOffset + 2 + 2 + 36;
            width = FourCc.ReadBigEndianUInt32(p, sizeOffset) >> 16;
            height = FourCc.ReadBigEndianUInt32(p, sizeOffset + 4) >> 16;
        }

        public uint GetTrackId() => trackId;

        /// <summary>0 for a visual track, the volume (non-zero) for a sound track.</summary>
        public int GetTrackKind() => volume;

        public uint GetWidth() => width;

        public uint GetHeight() => height;
    }

    /// <summary>uuid: a vendor box.</summary>
    public class UuidBox : DataAtom
    {
        public UuidBox(uint size, BoxStream stream) : base(size, BoxTypes.UuidType, stream)
        {
        }
    }

    /// <summary>elst: the edit list.</summary>
    public class LeafBox22 : DataFullBox
    {
        public LeafBox22(uint size, BoxStream stream) : base(size, BoxTypes.ElstType, stream)
        {
        }
    }

    /// <summary>vmhd: the video media header.</summary>
    public class VideoMediaHeaderBox : DataFullBox
    {
        public VideoMediaHeaderBox(uint size, BoxStream stream) : base(size, BoxTypes.VmhdType, stream)
        {
        }
    }

    /// <summary>smhd: the sound media header.</summary>
    public class SoundMediaHeaderBox : DataFullBox
    {
        public SoundMediaHeaderBox(uint size, BoxStream stream) : base(size, BoxTypes.SmhdType, stream)
        {
        }
    }

    /// <summary>ftyp: major brand, minor version and compatible brands.</summary>
    public class FileTypeBox : DataAtom
    {
        public FileTypeBox(uint size, BoxStream stream) : base(size, BoxTypes.FtypType, stream)
        {
        }

        public uint GetMajorBrand() => GetPayload().Length >= 4 ? FourCc.ReadBigEndianUInt32(GetPayload(), 0) : 0;
    }

    /// <summary>sdp: the SDP text of a hint track.</summary>
    public class SdpBox : DataAtom
    {
        public SdpBox(uint size, BoxStream stream) : base(size, BoxTypes.SdpType, stream)
        {
        }

        public string GetText() => Encoding.UTF8.GetString(GetPayload());
    }

    /// <summary>mdat, free, skip, wide: a box whose payload is not read; it is written back as zeros.</summary>
    public class LeafBox35 : Atom
    {
        public LeafBox35(uint size, uint type, ulong largeSize) : base(size, type, largeSize)
        {
        }

        public override void WriteContent(BoxStream stream)
        {
            ulong length = (GetSize() == 1 ? LargeSize : GetSize()) - (ulong)GetHeaderSize();
            byte[] zeros = new byte[(int)Math.Min(length, 65536)];
            for (ulong written = 0; written < length; written += (ulong)zeros.Length)
            {
                stream.WriteBytes(zeros, (int)Math.Min((ulong)zeros.Length, length - written));
            }
        }
    }

    /// <summary>sdtp: sample dependency flags.</summary>
    public class SampleDependencyTypeBox : DataFullBox
    {
        public SampleDependencyTypeBox(uint size, BoxStream stream) : base(size, BoxTypes.SdtpType, stream)
        {
        }
    }

    /// <summary>traf: a track fragment.</summary>
    public class TrackFragmentBox : ContainerBox15
    {
        public TrackFragmentBox(uint size, BoxStream stream, BoxParser parser) : base(size, BoxTypes.TrafType, 0, stream, parser)
        {
        }
    }

    /// <summary>stbl: the sample table.</summary>
    public class SampleTableBox : ContainerBox15
    {
        public SampleTableBox(uint size, BoxStream stream, BoxParser parser) : base(size, BoxTypes.StblType, 0, stream, parser)
        {
        }
    }
}
