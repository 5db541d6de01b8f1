/*
 * Serializable base for event transfer objects, carrying an event name fixed at construction.
 */
using System;
using Gardalor.Common;

namespace Gardalor.Events.Dto
{
	[Serializable]
	[SerializationMarker]
	public class EventDtoBase
	{
		public EventDtoBase(string eventName)
		{
			EventName = eventName;
		}

		public string EventName { get; }
	}
}
