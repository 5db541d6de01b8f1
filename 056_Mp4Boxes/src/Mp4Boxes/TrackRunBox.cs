/*
 * Reads and writes a list of samples whose layout the box flags choose. Bit 0x1 adds a data offset
 * and 0x4 adds the first sample's flags. Bits 0x100, 0x200, 0x400 and 0x800 each add a per-sample
 * duration, size, flags and composition offset. The reading constructor, Write and GetSize all
 * test the same bits, so they must stay in step. A box built for writing starts with a size
 * covering only its header fields, and GetSize adds the bytes for samples appended through
 * Samples().
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    public class TrackRunBox : FullBox
    {
        private int dataOffset;

        private List<TrackRunSample> samples;

        private uint firstSampleFlags;

        public TrackRunBox(uint size, BoxStream stream) : base(size,
            BoxTypes.TrunType, 0u, stream)
        {
            var count = stream.ReadUInt32();
            if ((Flags() & 1u) != 0u)
            {
                SetDataOffset((int) stream.ReadUInt32());
            }

            if ((Flags() & 4u) != 0u)
            {
                SetFirstSampleFlags(stream.ReadUInt32());
            }

            // Capacity is capped at size / 4, so a huge count cannot force a large allocation up
            // front; the loop still runs count times.
            SetSamples(new List<TrackRunSample>((int) Math.Min(count, size / 4u)));
            for (var i = 0; i < count; i++)
            {
                // Each sample is added before its fields are set, so index i refers to it, and any
                // field the flags omit stays 0.
                Samples().Add(new TrackRunSample());
                if ((Flags() & 256u) != 0u)
                {
                    Samples()[i].SetDuration(stream.ReadUInt32());
                }

                if ((Flags() & 512u) != 0u)
                {
                    Samples()[i].SetSize(stream.ReadUInt32());
                }

                if ((Flags() & 1024u) != 0u)
                {
                    Samples()[i].SetFlags(stream.ReadUInt32());
                }

                if ((Flags() & 2048u) != 0u)
                {
                    Samples()[i].SetCompositionOffset(stream.ReadUInt32());
                }
            }
        }

        /// <summary>
        /// 16 is the full-box header plus the 4-byte sample count; each optional header field that
        /// is present adds 4 more.
        /// </summary>
        public TrackRunBox(uint flags, int dataOffset, uint firstSampleFlags) : base(16u,
            BoxTypes.TrunType, 0u, 0u, flags)
        {
            SetDataOffset(dataOffset);
            SetFirstSampleFlags(firstSampleFlags);
            if ((Flags() & 1u) != 0u)
            {
                SetSize(GetSize() + 4u);
            }

            if ((Flags() & 4u) != 0u)
            {
                SetSize(GetSize() + 4u);
            }

            SetSamples(new List<TrackRunSample>());
        }

        public override void Write(BoxStream stream)
        {
            stream.WriteUInt32((uint) Samples().Count);
            if ((Flags() & 1u) != 0u)
            {
                stream.WriteUInt32((uint) DataOffset());
            }

            if ((Flags() & 4u) != 0u)
            {
                stream.WriteUInt32(FirstSampleFlags());
            }

            for (var i = 0; i < Samples().Count; i++)
            {
                if ((Flags() & 256u) != 0u)
                {
                    stream.WriteUInt32(Samples()[i].Duration());
                }

                if ((Flags() & 512u) != 0u)
                {
                    stream.WriteUInt32(Samples()[i].Size());
                }

                if ((Flags() & 1024u) != 0u)
                {
                    stream.WriteUInt32(Samples()[i].Flags());
                }

                if ((Flags() & 2048u) != 0u)
                {
                    stream.WriteUInt32(Samples()[i].CompositionOffset());
                }
            }
        }

        public int DataOffset()
        {
            return dataOffset;
        }

        private void SetDataOffset(int value)
        {
            dataOffset = value;
        }

        public List<TrackRunSample> Samples()
        {
            return samples;
        }

        private void SetSamples(List<TrackRunSample> value)
        {
            samples = value;
        }

        public uint FirstSampleFlags()
        {
            return firstSampleFlags;
        }

        private void SetFirstSampleFlags(uint value)
        {
            firstSampleFlags = value;
        }

        public int SampleCount()
        {
            return Samples().Count;
        }

        public override uint GetSize()
        {
            // Sample data is added only when the stored size still equals this header size, as for
            // a box built for writing. A parsed box keeps the size it was read with.
            var headerSize = 16u + ((Flags() & 1u) != 0u ? 4u : 0u) + ((Flags() & 4u) != 0u ? 4u : 0u);
            if (base.GetSize() != headerSize || Samples() == null || Samples().Count <= 0)
            {
                return base.GetSize();
            }

            var fieldCount = 0;
            if ((Flags() & 256u) != 0u)
            {
                fieldCount++;
            }

            if ((Flags() & 512u) != 0u)
            {
                fieldCount++;
            }

            if ((Flags() & 1024u) != 0u)
            {
                fieldCount++;
            }

            if ((Flags() & 2048u) != 0u)
            {
                fieldCount++;
            }

            // For example, flags 0x301 give 16 + 4 = 20 header bytes and two fields per sample, so
            // three samples make 20 + 3 * 2 * 4 = 44.
            return base.GetSize() + (uint) (Samples().Count * fieldCount * 4);
        }

        protected override void SetSize(uint value)
        {
            base.SetSize(value);
        }
    }
}
