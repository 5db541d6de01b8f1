/*
 * Holds a composition offset table as run-length entries: each entry is a sample count and the
 * offset shared by those samples. The parsing constructor reads all entries in one block and
 * shifts them so that none is negative. GetOffsetForSample walks the runs to find a 1-based sample
 * and remembers where it stopped. That makes lookups in rising sample order resume near the last
 * match.
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    public class CompositionOffsetBox : FullBox
    {
        #region Nested Types

        /// <summary>
        /// Holds the last matching entry index and the sample number just before that entry's first
        /// sample.
        /// </summary>
        private class LookupCache
        {
            public uint EntryIndex;
            public uint FirstSample;
        }

        #endregion Nested Types

        private LookupCache cache;
        private List<CompositionOffsetEntry> entries;

        #region Public Constructors

        public CompositionOffsetBox() : base(16, BoxTypes.CttsType)
        {
            cache = new LookupCache();
            SetEntries(new List<CompositionOffsetEntry>());
        }

        public CompositionOffsetBox(uint size, BoxStream input) : base(size, BoxTypes.CttsType, 0, input)
        {
            cache = new LookupCache();
            uint count = input.ReadDoubleWord();
            // Each entry takes 8 bytes, so a count above size / 8 cannot fit in the box. The
            // int.MaxValue / 8 limit keeps count * 8 within int for the buffer.
            if (count > size / 8 || count > int.MaxValue / 8)
            {
                throw new Exception("INVALID_FORMAT");
            }

            SetEntries(new List<CompositionOffsetEntry>((int)count));

            byte[] buffIn = new byte[(int)count * 8];
            input.ReadBytes(buffIn, (int)count * 8);

            bool hasNegative = false;
            int minOffset = 0;
            for (int i = 0; i < count; i++)
            {
                GetEntries().Add(new CompositionOffsetEntry());
                GetEntries()[i].SetSampleCount(FourCc.ReadBigEndianUInt32(buffIn, i * 8));
                uint offset = FourCc.ReadBigEndianUInt32(buffIn, i * 8 + 4);
                // A set top bit is taken as a signed negative offset, and the most negative one is
                // tracked.
                if ((offset & 0x80000000u) != 0)
                {
                    hasNegative = true;
                    int signedOffset = (int)offset;
                    if (signedOffset < minOffset)
                    {
                        minOffset = signedOffset;
                    }
                }

                GetEntries()[i].SetSampleOffset(offset);
            }

            if (hasNegative)
            {
                for (int i = 0; i < count; i++)
                {
                    CompositionOffsetEntry entry = GetEntries()[i];
                    // Subtracting the negative minimum as uint wraps into an addition of its
                    // magnitude. With offsets −2 and 4, the minimum is −2 and the results are 0
                    // and 6, so every offset stays non-negative and their order is kept.
                    entry.SetSampleOffset(entry.GetSampleOffset() - (uint)minOffset);
                }
            }
        }

        #endregion Public Constructors

        #region Public Methods

        public uint GetOffsetForSample(uint sample)
        {
            // Samples are numbered from 1, so sample 0 is rejected.
            if (sample == 0)
            {
                throw new Exception("OUT_OF_RANGE");
            }

            uint start = 0;

            uint startSample = 0;

            // The cached position is used only for samples after its run start; earlier samples
            // restart from the first entry.
            if (sample > cache.FirstSample)
            {
                start = cache.EntryIndex;
                startSample = cache.FirstSample;
            }

            for (uint x = start; x < GetEntries().Count; x++)
            {
                CompositionOffsetEntry s = GetEntries()[(int)x];

                // For runs (3 samples, offset 10) and (2 samples, offset 20), sample 4 fails the
                // first run (4 > 3), moves startSample to 3 and matches the second run, so it
                // returns 20 and caches index 1 with first sample 3.
                if (sample <= startSample + s.GetSampleCount())
                {
                    uint offset = s.GetSampleOffset();

                    cache.EntryIndex = x;
                    cache.FirstSample = startSample;

                    return offset;
                }

                startSample += s.GetSampleCount();
            }

            // Reached when the sample number is past the total count of all runs.
            throw new Exception("OUT_OF_RANGE");
        }

        public List<CompositionOffsetEntry> GetEntries()
        {
            return entries;
        }

        public void SetEntries(List<CompositionOffsetEntry> value)
        {
            entries = value;
        }

        #endregion Public Methods
    }

    /// <summary>
    /// One run in the table: the number of consecutive samples and the offset they share.
    /// </summary>
    public class CompositionOffsetEntry
    {
        private uint sampleCount;
        private uint sampleOffset;

        public CompositionOffsetEntry()
        {
        }

        public CompositionOffsetEntry(uint sampleCount, uint sampleOffset)
        {
            SetSampleCount(sampleCount);
            SetSampleOffset(sampleOffset);
        }

        public uint GetSampleCount()
        {
            return sampleCount;
        }

        public void SetSampleCount(uint value)
        {
            sampleCount = value;
        }

        public uint GetSampleOffset()
        {
            return sampleOffset;
        }

        public void SetSampleOffset(uint value)
        {
            sampleOffset = value;
        }
    }
}
