/*
 * Pairs a head image crop with its pixel region; HasFrame is false only for a null Frame.
 */
using System.Drawing;

namespace AlertZoneRules
{
	internal sealed class HeadCandidate
	{
		public HeadCandidate(VideoFrame frame, Rectangle region)
		{
			Frame = frame;
			Region = region;
		}

		public VideoFrame Frame { get; }
		public Rectangle Region { get; }
		public bool HasFrame => Frame is object;
	}
}
