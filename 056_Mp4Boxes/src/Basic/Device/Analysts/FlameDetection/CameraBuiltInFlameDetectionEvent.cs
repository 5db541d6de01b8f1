/*
 * Defines the flame detection event. It declares no fields or constructor, so it relies on the
 * base parameterless constructor and only supplies a fixed localized description.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;
using CameraBuiltInFlameDetectionEvent = Basic.Device.Analysts.FlameDetection.CameraBuiltInFlameDetectionEvent;

namespace Basic.Device.Analysts.FlameDetection
{
	[EventTreePath(new[] {"EventTree.Device", "EventTree.Signals"})]
	[EventIsUsedInHttpApiAttribute]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraFlameDetectionEvent")]
	[ArchiveReadContext.EventRegistration]
	[Serializable]
	[Guid("E24BB134-4143-4352-A0EA-426B0DF0F433")]
	[EventSaveable(EventSaveMode.AndFireEvent, "CameraFlameDetection", EventGenerationFrequency.OncePerStarting)]
	public class CameraBuiltInFlameDetectionEvent : CameraBuiltInAnalystEvent
	{
		protected override string GetLocalizedSpecificDescription()
		{
			// This is the same text for every instance, since the event holds nothing that varies.
			return "Plugins.Cameras.Analysts.Events.FlameDetected".Transform();
		}
	}
}
