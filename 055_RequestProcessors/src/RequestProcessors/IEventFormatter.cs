/*
 * Contract that renders a raw event as text for a channel and event categories.
 */
namespace RequestProcessors
{
	using System;
	using Gardalor.RealTimeFrameProviding;

	internal interface IEventFormatter
	{
		/// <summary>
		/// When sourceId is omitted, it defaults to null.
		/// </summary>
		string FormatEventText(RawEvent rawEvent, EventCategories categories, Guid channelId, Guid? sourceId = null);
	}
}
