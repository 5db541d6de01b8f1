/*
 * Returns the index of the first non-null key frame of the given channel at or after from, or -1
 * if there is none.
 */
namespace RequestProcessors
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal static class FrameQueueExtensions
	{
		public static int FindKeyFrameIndex(this ICollection<MediaFrame> frames, int from, Guid channelId)
		{
			for (var index = from; index < frames.Count; index++)
			{
				var frame = frames.ElementAt(index);
				if (frame != null && frame.ChannelId == channelId && frame.IsKeyFrame())
				{
					return index;
				}
			}
			return -1;
		}
	}
}
