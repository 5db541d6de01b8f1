/*
 * Splits a byte stream at three-byte start codes, decoding the HEVC NAL type from each header and
 * treating every VCL NAL unit as a frame start.
 */
#pragma warning disable 1591

namespace Mp4Boxes
{
	using HevcNaluType = Basic.Parsing.ContentLevel.HEVC.HevcNaluType;

	internal class VclStartCodeScanner : NalUnitSplitter
	{
		public VclStartCodeScanner() : base(65536U, 3, ByteSearch.IndexOfUInt24, false) { }

		protected override int ReadNalType(int header)
		{
			return (int)HevcDepacketizer.GetNaluType(header);
		}

		protected override bool IsFrameStart(int naluType)
		{
			return HevcNaluTypeExtensions.IsVclNalu((HevcNaluType)naluType);
		}
	}
}

#pragma warning restore 1591
