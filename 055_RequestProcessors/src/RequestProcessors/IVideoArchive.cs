/*
 * Contract that lists archived video fragments for a channel between a start time and an end time.
 */
namespace RequestProcessors
{
	using System;
	using System.Collections.Generic;
	using Gardalor.Archiving;

	internal interface IVideoArchive
	{
		IEnumerable<VideoFragment> GetVideoFragments(Guid channelId, DateTime start, DateTime end);
	}
}
