/*
 * Base for a parsed NAL unit that keeps its own copy of the source bytes, so the caller's buffer
 * can be reused.
 */
#pragma warning disable 1591

namespace Mp4Boxes
{
	internal abstract class BufferedNalUnit
	{
		public readonly byte[] Data;
		private readonly int length;

		public int Length
		{
			get { return length; }
		}

		protected BufferedNalUnit(byte[] source, int offset, int count)
		{
			this.Data = new byte[count];
			System.Buffer.BlockCopy(source, offset, this.Data, 0, count); ;
			this.length = count;
		}
	}
}

#pragma warning restore 1591
