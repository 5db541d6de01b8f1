/*
 * Parses the start of an H.265 sequence parameter set, up to the coding-block sizes, into a
 * HevcSequenceParameterSet that also keeps the raw NAL bytes. A BitReader starts after the
 * two-byte NAL header and fields are read strictly in stream order, so every conditional field
 * must be read or skipped exactly as coded. Fields that carry an offset are stored with it added.
 * Out-of-range values throw ParameterOutOfRangeException. The last step derives the picture size
 * in coding tree blocks from the width, the height and the CTB size.
 */
namespace Mp4Boxes
{
    internal class HevcSequenceParameterSet : BufferedNalUnit
    {
        public int VpsId { get; set; }
        public int MaxSubLayers { get; set; }
        public bool TemporalIdNesting { get; set; }
        public CodingTreeState ScalingList { get; set; }
        public int SpsId { get; set; }
        public int ChromaFormatIdc { get; set; }
        public bool SeparateColourPlane { get; set; }
        public int PicWidth { get; set; }
        public int PicHeight { get; set; }
        public bool ConformanceWindow { get; set; }
        public int ConformanceLeft { get; set; }
        public int ConformanceRight { get; set; }
        public int ConformanceTop { get; set; }
        public int ConformanceBottom { get; set; }
        public int BitDepthLuma { get; set; }
        public int BitDepthChroma { get; set; }
        public int Log2MaxPocLsb { get; set; }
        public bool SubLayerOrderingInfo { get; set; }
        public int Log2MinCbSize { get; set; }
        public int Log2DiffMaxMinCb { get; set; }
        public long PicSizeInCtbs { get; set; }

        public HevcSequenceParameterSet(byte[] buffer, int offset, int count)
            : base(buffer, offset, count)
        {
        }
    }

    internal class HevcSpsReader
    {
        public static HevcSequenceParameterSet ReadSps(byte[] buffer, int offset, int count)
        {
            // https://www.itu.int/rec/T-REC-H.265
            // 7.3.2.2 Sequence parameter set RBSP syntax

            BitReader parser = new BitReader(buffer, offset + 2, count, new EmulationPreventionMatcher());
            parser.BitPosition = 0;

            HevcSequenceParameterSet sps = new HevcSequenceParameterSet(buffer, offset, count);
            sps.VpsId = parser.ReadBits(4);
            if (sps.VpsId > 16)
            {
                throw new ParameterOutOfRangeException(string.Format("sps_video_parameter_set_id out of range {0}", sps.VpsId));
            }

            // Stored as coded value plus one, so a 3-bit field gives 1-8 and only a coded 7 fails
            // the check.
            sps.MaxSubLayers = parser.ReadBits(3) + 1;
            if (sps.MaxSubLayers > 7)
            {
                throw new ParameterOutOfRangeException(string.Format("sps_max_sub_laylers out of range {0}", sps.MaxSubLayers));
            }

            sps.TemporalIdNesting = parser.ReadBit() != 0;

            CodingTreeReader profileParser = new CodingTreeReader(parser);
            // The nested reader shares the BitReader and is given the sub-layer count, and
            // everything after it depends on it consuming exactly the right number of bits.
            sps.ScalingList = profileParser.ReadCodingTree(sps.MaxSubLayers);

            sps.SpsId = parser.ReadUnsignedExpGolomb();
            if (sps.SpsId > 32)
            {
                throw new ParameterOutOfRangeException(string.Format("sps_seq_parameter_set_id id out of range {0}", sps.SpsId));
            }

            sps.ChromaFormatIdc = parser.ReadUnsignedExpGolomb();
            // The separate-plane flag is present only for chroma format 3; when it is set,
            // ChromaFormatIdc is reported as 0.
            if (sps.ChromaFormatIdc == 3)
            {
                sps.SeparateColourPlane = parser.ReadBit() != 0;
            }
            if (sps.SeparateColourPlane)
            {
                sps.ChromaFormatIdc = 0;
            }

            sps.PicWidth = parser.ReadUnsignedExpGolomb(); // pic_width_in_luma_samples
            sps.PicHeight = parser.ReadUnsignedExpGolomb(); // pic_height_in_luma_samples
            sps.ConformanceWindow = (parser.ReadBit() != 0);
            if (sps.ConformanceWindow)
            {
                sps.ConformanceLeft = parser.ReadUnsignedExpGolomb(); // left
                sps.ConformanceRight = parser.ReadUnsignedExpGolomb(); // right
                sps.ConformanceTop = parser.ReadUnsignedExpGolomb(); // top
                sps.ConformanceBottom = parser.ReadUnsignedExpGolomb(); // bottom
            }

            // Bit depths are coded minus 8, so a coded 0 means 8 bits and a coded 2 means 10 bits.
            sps.BitDepthLuma = parser.ReadUnsignedExpGolomb() + 8;
            sps.BitDepthChroma = parser.ReadUnsignedExpGolomb() + 8;
            // Coded minus 4, so the accepted coded range is 0-12 (a stored 4-16); the message
            // subtracts 4 again to show the value as it was coded.
            sps.Log2MaxPocLsb = parser.ReadUnsignedExpGolomb() + 4;
            if (sps.Log2MaxPocLsb > 16)
            {
                throw new ParameterOutOfRangeException(string.Format("log2_max_pic_order_cnt_lsb_minus4 out range {0}",
                    sps.Log2MaxPocLsb - 4));
            }

            sps.SubLayerOrderingInfo = parser.ReadBit() != 0;
            // With the flag clear, only the highest sub-layer's three values are read; the values
            // are discarded but still have to be consumed.
            for (int i = sps.SubLayerOrderingInfo ? 0 : sps.MaxSubLayers - 1; i < sps.MaxSubLayers; i++)
            {
                parser.ReadUnsignedExpGolomb(); // sps_max_dec_pic_buffering_minus1[i]
                parser.ReadUnsignedExpGolomb(); // sps_max_num_reorder_pics[i]
                parser.ReadUnsignedExpGolomb(); // sps_max_latency_increase_plus1[i]
            }

            // The minimum coding-block size is coded minus 3; adding the difference gives the CTB
            // size as a power of two, which must be between 2^4 and 2^6 (16 to 64).
            sps.Log2MinCbSize = parser.ReadUnsignedExpGolomb() + 3;
            sps.Log2DiffMaxMinCb = parser.ReadUnsignedExpGolomb();

            int log2_ctb_size = sps.Log2MinCbSize + sps.Log2DiffMaxMinCb;
            if ((log2_ctb_size < 4) || (log2_ctb_size > 6))
            {
                throw new ParameterOutOfRangeException(string.Format("CTB size out of range 2^{0}", log2_ctb_size));
            }

            // Ceiling division by the CTB size: width 1920 and height 1080 with log2 size 6 give
            // (1920+63)>>6 = 30 and (1080+63)>>6 = 17.
            int ctbx = (sps.PicWidth + (1 << log2_ctb_size) - 1) >> log2_ctb_size;
            int ctby = (sps.PicHeight + (1 << log2_ctb_size) - 1) >> log2_ctb_size;

            // The product is formed in int and then widened to long; in the example above it is 30
            // * 17 = 510.
            sps.PicSizeInCtbs = ctby * ctbx;
            return sps;
        }
    }
}
