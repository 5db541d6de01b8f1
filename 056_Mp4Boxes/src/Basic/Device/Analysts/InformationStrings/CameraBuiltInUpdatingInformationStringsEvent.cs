/*
 * Carries a list of strings for display as a read-only property. It is marked not for scenarios,
 * and the list reference is kept exactly as passed in, not copied.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

#endregion

namespace Basic.Device.Analysts.InformationStrings
{
	[Serializable]
	[ArchiveReadContext.EventRegistration]
	[Guid("02F33C89-DC54-4D29-B271-D854AE4C6837")]
	[EventNotUseInScenarios]
	public class CameraBuiltInUpdatingInformationStringsEvent : RawEvent
	{
		public CameraBuiltInUpdatingInformationStringsEvent(List<string> displayingStings)
		{
			DisplayingStings = displayingStings;
		}

		public List<string> DisplayingStings { get; }
	}
}
