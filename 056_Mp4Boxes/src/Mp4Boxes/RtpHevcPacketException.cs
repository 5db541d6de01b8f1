/*
 * Signals a malformed RTP/HEVC payload, such as a truncated aggregation packet or conflicting
 * fragment bits.
 */
#pragma warning disable 1591

namespace Mp4Boxes
{
	using System;

	internal class RtpHevcPacketException : Exception
	{
		public RtpHevcPacketException() : base() { }

		public RtpHevcPacketException(string message) : base(message) { }
	}
}

#pragma warning restore 1591
