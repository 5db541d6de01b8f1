/*
 * Sets up a NalUnitSplitter for MPEG-4 using the parser's default buffer size and 3-byte start
 * codes found with ByteSearch.IndexOfUInt24. The code value after the prefix serves directly as
 * the unit type, and only the vop code marks the start of a frame.
 */
using Gardalor.Frames.Video;
using Basic.Exceptions;

namespace Mp4Boxes
{
    /// <summary>
    /// Assembler of fragmented MPEG4 frames to whole frames.
    /// Parser for MPEG4 video, from RTP stream on UDP protocol 
    /// (reference: http://www.ietf.org/rfc/rfc3640.txt)
    /// </summary>
    public class Mpeg4StartCodeScanner : NalUnitSplitter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Mpeg4StartCodeScanner()
            : base(Mpeg4FrameParser.DefaultBufferSize, 3, ByteSearch.IndexOfUInt24, true)
        {
        }

        /// <summary>
        /// Returns the start code value unchanged.
        /// </summary>
        protected override int ReadNalType(int a)
        {
            // No masking is applied, unlike formats whose type sits in some bits of the byte.
            return a;
        }

        /// <summary>
        /// 182 (0xB6, vop_start_code) marks the beginning of an MPEG 4 frame.
        /// </summary>
        protected override bool IsFrameStart(int a)
        {
            // 182 is 0xB6, the same vop code that Mpeg4FrameParser uses to complete a frame.
            return a == 182;
        }
    }
}
