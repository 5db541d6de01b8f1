/*
 * Reads fixed fields from an H.265 parameter-set NAL unit into a HevcPictureParameterSet that
 * keeps the raw bytes. Reading starts after the two-byte NAL header with a BitReader and follows a
 * fixed order: two fixed-width ids, counts, a flag and a 16-bit reserved field, then a
 * CodingTreeReader pass. After that comes a flag-driven loop of Exp-Golomb values that are read
 * only to move the bit position. Any reserved value that does not match throws.
 */
using System;

namespace Mp4Boxes
{
    internal class HevcPictureParameterSet : BufferedNalUnit
    {
        public int PpsId { get; set; }
        public int SpsId { get; set; }
        public int NumRefIdxL0Default { get; set; }
        public int NumRefIdxL1Default { get; set; }
        public bool DependentSliceSegments { get; set; }
        public int ReservedOnes { get; set; }
        public CodingTreeState ScalingList { get; set; }
        public bool TilesEnabled { get; set; }

        public HevcPictureParameterSet(byte[] buffer, int offset, int count)
            : base(buffer, offset, count)
        {
        }
    }

    internal class HevcPpsReader
    {
        /// <summary>
        /// Throws a plain Exception if the 2-bit field is not 3 or the 16-bit field is not 0xffff;
        /// the only other checks are those inside the reader.
        /// </summary>
        public static HevcPictureParameterSet ReadPps(byte[] buffer, int offset, int count)
        {
            // Skipping two bytes steps over the two-byte H.265 NAL unit header, so bit 0 is the
            // first payload bit.
            BitReader parser = new BitReader(buffer, offset + 2, count, new EmulationPreventionMatcher());
            parser.BitPosition = 0;

            HevcPictureParameterSet pps = new HevcPictureParameterSet(buffer, offset, count);
            pps.PpsId = parser.ReadBits(4);
            pps.SpsId = parser.ReadBits(2);

            if (pps.SpsId != 3)
            {
                throw new Exception("Reserved three bits not equal to 3");
            }

            // Both counts are stored as coded value plus one, so the 6-bit field gives 1-64 and
            // the 3-bit field gives 1-8.
            pps.NumRefIdxL0Default = parser.ReadBits(6) + 1;
            pps.NumRefIdxL1Default = parser.ReadBits(3) + 1;
            pps.DependentSliceSegments = parser.ReadBit() != 0;

            pps.ReservedOnes = parser.ReadBits(16);
            if (pps.ReservedOnes != 0xffff)
            {
                throw new Exception("Reserved 0xffff bits not equal to 0xffff");
            }

            // The nested reader shares the same BitReader, so its reads advance the position that
            // the TilesEnabled read uses next.
            CodingTreeReader profileParser = new CodingTreeReader(parser);
            pps.ScalingList = profileParser.ReadCodingTree(pps.NumRefIdxL1Default);

            pps.TilesEnabled = parser.ReadBit() != 0;
            // With the flag clear, only the last entry's three values are read (i starts at
            // NumRefIdxL1Default - 1); with it set, all entries are read. The values are
            // discarded.
            for (int i = pps.TilesEnabled ? 0 : pps.NumRefIdxL1Default - 1; i < pps.NumRefIdxL1Default; i++)
            {
                parser.ReadUnsignedExpGolomb();
                parser.ReadUnsignedExpGolomb();
                parser.ReadUnsignedExpGolomb();
            }

            return pps;
        }
    }
}
