/*
 * Defines the object counter alarm event. With no fields or constructor of its own, it depends on
 * the base parameterless constructor and supplies one fixed localized description.
 */
using System;
using System.Runtime.InteropServices;
using ObjectCounterAlarmEvent = Basic.Device.Analysts.InformationStrings.CameraBuiltInObjectCounterAlarmEvent;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;

namespace Basic.Device.Analysts.InformationStrings
{
	[EventTreePath(new[] {"EventTree.Device", "EventTree.Signals"})]
	[EventIsUsedInHttpApiAttribute]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraObjectCounterAlarmEvent")]
	[ArchiveReadContext.EventRegistration]
	[Serializable]
	[Guid("5A692F4D-BF82-49CD-AE72-5DE4660B8BFB")]
	[EventSaveable(EventSaveMode.AndFireEvent, "CameraObjectCounter", EventGenerationFrequency.OncePerStarting)]
	public class CameraBuiltInObjectCounterAlarmEvent : CameraBuiltInAnalystEvent
	{
		protected override string GetLocalizedSpecificDescription()
		{
			// Every instance gets this same text, and no count or area number is included.
			return "Plugins.Cameras.Analysts.Events.ObjectCounterAlarm".Transform();
		}
	}
}
