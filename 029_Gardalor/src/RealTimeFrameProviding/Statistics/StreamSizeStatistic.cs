using System;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
	/// <summary>The picture size of a stream (010's PTZ capabilities and 055's PTZ requests read it).</summary>
	[Serializable]
	public class StreamSizeStatistic
	{
		public StreamFrameSize Size { get; set; } = new StreamFrameSize();
	}

	[Serializable]
	public class StreamFrameSize
	{
		public int rXXJBSMeYUs { get; set; }
		public int kfBJBLxGB5x { get; set; }

		/// <summary>The same width and height under the names 055's PTZ request reads.</summary>
		public int X => rXXJBSMeYUs;
		public int Y => kfBJBLxGB5x;
	}
}
