/*
 * Contract that turns core events into event DTOs and lists the event types it handles.
 */
namespace RequestProcessors
{
	using System;
	using System.Collections.Generic;
	using Gardalor.Events.Dto;
	using Gardalor.RealTimeFrameProviding;

	internal interface IEventConverter
	{
		IEnumerable<Type> EventTypes();

		EventDtoBase ConvertEvent(CoreEvent coreEvent);
	}
}
