/*
 * Classifies HEVC NAL unit types by ranges that rely on the numeric order of the members of
 * HevcNaluType.
 */
#pragma warning disable 1591

namespace Mp4Boxes
{
	using HevcNaluType = Basic.Parsing.ContentLevel.HEVC.HevcNaluType;

	internal static class HevcNaluTypeExtensions
	{
		public static bool IsIntraRandomAccessRange(this HevcNaluType type)
		{
			// Inclusive range from BLA_W_LP up to VPS, so every type in between passes, VPS
			// included.
			return type >= HevcNaluType.NAL_BLA_W_LP && type <= HevcNaluType.NAL_VPS;
		}

		/// <summary>
		/// IDR
		/// </summary>
		public static bool IsIdrNalu(this HevcNaluType type)
		{
			return type == HevcNaluType.NAL_IDR_W_RADL || type == HevcNaluType.NAL_IDR_N_LP;
		}

		/// <summary>
		/// BLA_W_LP,BLA_W_RADL,BLA_N_LP
		/// </summary>
		public static bool IsBlaNalu(this HevcNaluType type)
		{
			return type == HevcNaluType.NAL_BLA_W_RADL || type == HevcNaluType.NAL_BLA_W_LP || type == HevcNaluType.NAL_BLA_N_LP;
		}


		/// <summary>
		/// VPS,SPS,PPS,SEI等
		/// </summary>
		public static bool IsParameterOrSeiNalu(this HevcNaluType type)
		{
			// Reserved and unspecified types also count as parameter or SEI units, through
			// IsUnspecifiedNalu.
			return (type >= HevcNaluType.NAL_VPS && type <= HevcNaluType.NAL_AUD) || type == HevcNaluType.NAL_SEI_PREFIX || type == HevcNaluType.NAL_SEI_SUFFIX
				             || IsUnspecifiedNalu(type);
		}

		public static bool IsUnspecifiedNalu(this HevcNaluType type)
		{
			return (type >= HevcNaluType.NAL_RSV_NVCL41 && type <= HevcNaluType.NAL_RSV_NVCL44) || (type >= HevcNaluType.NAL_UNSPEC48 && type <= HevcNaluType.NAL_UNSPEC55);
		}

		public static bool IsVclNalu(this HevcNaluType type)
		{
			// Every type up to RASL_R, plus the BLA to CRA range, counts as VCL; values between
			// the two ranges do not.
			return type <= HevcNaluType.NAL_RASL_R || (type >= HevcNaluType.NAL_BLA_W_LP && type <= HevcNaluType.NAL_CRA_NUT);
		}
	}
}

#pragma warning restore 1591
