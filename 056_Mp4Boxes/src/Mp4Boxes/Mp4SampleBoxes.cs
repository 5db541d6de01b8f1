using System;
using System.Collections.Generic;
using System.Linq;
using Basic.Parsing.ContentLevel.Mp4Parser;

namespace Mp4Boxes
{
    /// <summary>trak: a track container.</summary>
    public class ContainerBox02 : ContainerBox15
    {
        public ContainerBox02(uint size, BoxStream stream, BoxParser parser) : base(size, BoxTypes.TrakType, 0, stream, parser)
        {
        }
    }

    /// <summary>enca: an encrypted audio sample entry.</summary>
    public class EncryptedAudioSampleEntry : SampleEntryBase
    {
        public EncryptedAudioSampleEntry(uint size, BoxStream stream, BoxParser parser) : this(size, BoxTypes.EncaType, stream, parser)
        {
        }

        public EncryptedAudioSampleEntry(uint size, uint type, BoxStream stream, BoxParser parser) : base(size, type, stream, parser)
        {
        }
    }

    /// <summary>encv: an encrypted video sample entry.</summary>
    public class EncryptedVideoSampleEntry : SampleEntryBase
    {
        public EncryptedVideoSampleEntry(uint size, BoxStream stream, BoxParser parser) : this(size, BoxTypes.EncvType, stream, parser)
        {
        }

        public EncryptedVideoSampleEntry(uint size, uint type, BoxStream stream, BoxParser parser) : base(size, type, stream, parser)
        {
        }
    }

    /// <summary>A track of a movie: its trak box and the sample table read from mdia/minf/stbl.</summary>
    public class TrackBox
    {
        private readonly ContainerBox02 trak;
        private readonly Mp4Track samples;
        private readonly uint rotation;

        public TrackBox(ContainerBox02 trak, BoxStream stream, uint rotation)
        {
            this.trak = trak;
            this.rotation = rotation;
            ContainerBox15 stbl = trak.FindChild<ContainerBox15>("mdia/minf/stbl");
            samples = stbl != null ? new Mp4Track(stbl, stream) : null;
        }

        public ContainerBox02 GetTrak()
        {
            return trak;
        }

        public Mp4Track GetSamples()
        {
            return samples;
        }
    }

    public class TimeToSampleEntry
    {
        private readonly uint sampleCount;
        private readonly uint sampleDelta;

        public TimeToSampleEntry(uint sampleCount, uint sampleDelta)
        {
            this.sampleCount = sampleCount;
            this.sampleDelta = sampleDelta;
        }

        public uint SampleCount()
        {
            return sampleCount;
        }

        public uint SampleDelta()
        {
            return sampleDelta;
        }
    }

    /// <summary>stts: sample durations as runs.</summary>
    public class TimeToSampleBox : FullBox
    {
        private readonly List<TimeToSampleEntry> entries = new List<TimeToSampleEntry>();

        public TimeToSampleBox(uint size, BoxStream stream) : base(size, BoxTypes.SttsType, 0, stream)
        {
            uint count = stream.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                entries.Add(new TimeToSampleEntry(stream.ReadUInt32(), stream.ReadUInt32()));
            }
        }

        public TimeToSampleBox(IEnumerable<TimeToSampleEntry> items) : base(0, BoxTypes.SttsType)
        {
            entries.AddRange(items);
            SetSize((uint)(16 + entries.Count * 8));
        }

        public List<TimeToSampleEntry> TimeToSampleEntries()
        {
            return entries;
        }

        /// <summary>Decode time of the one-based sample index and the run it falls in.</summary>
        public void GetDecodeTime(int index, out ulong decodeTime, out uint entryIndex)
        {
            decodeTime = 0;
            entryIndex = 0;
            long left = index - 1;
            for (int i = 0; i < entries.Count; i++)
            {
                entryIndex = (uint)i;
                if (left < entries[i].SampleCount())
                {
                    decodeTime += (ulong)left * entries[i].SampleDelta();
                    return;
                }

                decodeTime += (ulong)entries[i].SampleCount() * entries[i].SampleDelta();
                left -= entries[i].SampleCount();
            }
        }

        public override void Write(BoxStream stream)
        {
            stream.WriteUInt32((uint)entries.Count);
            foreach (TimeToSampleEntry entry in entries)
            {
                stream.WriteUInt32(entry.SampleCount());
                stream.WriteUInt32(entry.SampleDelta());
            }
        }
    }

    public class SampleToChunkEntry
    {
        private readonly uint firstChunk;
        private readonly uint samplesPerChunk;
        private readonly uint sampleDescriptionIndex;

        public SampleToChunkEntry(uint firstChunk, uint samplesPerChunk, uint sampleDescriptionIndex)
        {
            this.firstChunk = firstChunk;
            this.samplesPerChunk = samplesPerChunk;
            this.sampleDescriptionIndex = sampleDescriptionIndex;
        }

        public uint GetFirstChunk()
        {
            return firstChunk;
        }

        public uint GetSamplesPerChunk()
        {
            return samplesPerChunk;
        }

        public uint GetSampleDescriptionIndex()
        {
            return sampleDescriptionIndex;
        }
    }

    /// <summary>stsc: which chunks hold how many samples.</summary>
    public class SampleToChunkBox : FullBox
    {
        private readonly List<SampleToChunkEntry> entries = new List<SampleToChunkEntry>();

        public SampleToChunkBox(uint size, BoxStream stream) : base(size, BoxTypes.StscType, 0, stream)
        {
            uint count = stream.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                entries.Add(new SampleToChunkEntry(stream.ReadUInt32(), stream.ReadUInt32(), stream.ReadUInt32()));
            }
        }

        public List<SampleToChunkEntry> GetEntries()
        {
            return entries;
        }

        /// <summary>
        /// For a one-based sample index: its one-based chunk, how many samples of that chunk come before it,
        /// and the sample description index.
        /// </summary>
        public void GetChunkForSample(uint sample, out uint chunk, out uint samplesBefore, out uint descriptionIndex)
        {
            chunk = 0;
            samplesBefore = 0;
            descriptionIndex = 1;
            uint firstSample = 1;
            for (int i = 0; i < entries.Count; i++)
            {
                SampleToChunkEntry entry = entries[i];
                uint perChunk = entry.GetSamplesPerChunk();
                uint chunks = i + 1 < entries.Count ? entries[i + 1].GetFirstChunk() - entry.GetFirstChunk() : uint.MaxValue;
                ulong runSamples = (ulong)chunks * perChunk;
                if (perChunk > 0 && sample < firstSample + runSamples)
                {
                    uint offset = sample - firstSample;
                    chunk = entry.GetFirstChunk() + offset / perChunk;
                    samplesBefore = offset % perChunk;
                    descriptionIndex = entry.GetSampleDescriptionIndex();
                    return;
                }

                firstSample += (uint)runSamples;
            }
        }

        public override void Write(BoxStream stream)
        {
            stream.WriteUInt32((uint)entries.Count);
            foreach (SampleToChunkEntry entry in entries)
            {
                stream.WriteUInt32(entry.GetFirstChunk());
                stream.WriteUInt32(entry.GetSamplesPerChunk());
                stream.WriteUInt32(entry.GetSampleDescriptionIndex());
            }
        }
    }

    /// <summary>stsz: sample sizes, one for all or one each.</summary>
    public class SampleSizeBox : FullBox
    {
        private readonly uint sampleSize;
        private readonly uint sampleCount;
        private readonly List<uint> sizes = new List<uint>();

        public SampleSizeBox(uint size, BoxStream stream) : base(size, BoxTypes.StszType, 0, stream)
        {
            sampleSize = stream.ReadUInt32();
            sampleCount = stream.ReadUInt32();
            for (uint i = 0; i < sampleCount; i++)
            {
                sizes.Add(sampleSize != 0 ? sampleSize : stream.ReadUInt32());
            }
        }

        public uint GetSampleCount()
        {
            return sampleCount;
        }

        /// <summary>Size of the one-based sample index.</summary>
        public uint GetSampleSize(uint index)
        {
            return sizes[(int)index - 1];
        }

        public IReadOnlyList<uint> SampleSizes()
        {
            return sizes;
        }

        public override void Write(BoxStream stream)
        {
            stream.WriteUInt32(sampleSize);
            stream.WriteUInt32(sampleCount);
            if (sampleSize == 0)
            {
                foreach (uint s in sizes)
                {
                    stream.WriteUInt32(s);
                }
            }
        }
    }

    /// <summary>stco: 32-bit chunk offsets.</summary>
    public class ChunkOffsetBox : FullBox
    {
        private readonly List<long> offsets = new List<long>();

        public ChunkOffsetBox(uint size, BoxStream stream) : base(size, BoxTypes.StcoType, 0, stream)
        {
            uint count = stream.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                offsets.Add(stream.ReadUInt32());
            }
        }

        /// <summary>Offset of the one-based chunk number.</summary>
        public ulong GetChunkOffset(uint chunk)
        {
            return (ulong)offsets[(int)chunk - 1];
        }

        public IReadOnlyList<long> ChunkOffsets()
        {
            return offsets;
        }

        public override void Write(BoxStream stream)
        {
            stream.WriteUInt32((uint)offsets.Count);
            foreach (long offset in offsets)
            {
                stream.WriteUInt32((uint)offset);
            }
        }
    }

    /// <summary>stss: the one-based numbers of the key samples.</summary>
    public class SyncSampleBox : FullBox
    {
        private readonly List<uint> syncSamples = new List<uint>();

        public SyncSampleBox(uint size, BoxStream stream) : base(size, BoxTypes.StssType, 0, stream)
        {
            uint count = stream.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                syncSamples.Add(stream.ReadUInt32());
            }
        }

        public bool IsSyncSample(uint index)
        {
            return syncSamples.Contains(index);
        }

        public override void Write(BoxStream stream)
        {
            stream.WriteUInt32((uint)syncSamples.Count);
            foreach (uint s in syncSamples)
            {
                stream.WriteUInt32(s);
            }
        }
    }

    /// <summary>esds: holds the ES descriptor of an MPEG-4 sample entry.</summary>
    public class EsdsBox : FullBox
    {
        private readonly EsDescriptor descriptor;

        public EsdsBox(uint size, BoxStream stream) : base(size, BoxTypes.EsdsType, 0, stream)
        {
            long end = stream.GetPosition() + size - 12;
            descriptor = new DescriptorReader().ReadDescriptor(new LimitedStream(stream, stream.GetPosition(), size - 12)) as EsDescriptor;
            stream.SetPosition(end);
        }

        public EsDescriptor GetEsDescriptor()
        {
            return descriptor;
        }

        public override void Write(BoxStream stream)
        {
            descriptor?.Write2(stream);
        }
    }
}
