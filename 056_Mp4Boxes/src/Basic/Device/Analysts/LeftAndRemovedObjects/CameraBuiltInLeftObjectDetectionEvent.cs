/*
 * Defines the left-object detection event. The normalized area points go straight to the
 * intrusion-detection base, and this class only replaces the description.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using CameraBuiltInIntrusionDetectionEvent = Basic.Device.Analysts.AreaMonitoring.CameraBuiltInIntrusionDetectionEvent;
using Mp4Boxes;

namespace Basic.Device.Analysts.LeftAndRemovedObjects
{
	[EventTreePath(new[] {"EventTree.Device", "EventTree.Signals"})]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraLeftObjectDetectEvent")]
	[Serializable]
	[EventIsUsedInHttpApiAttribute]
	[ArchiveReadContext.EventRegistration]
	[Guid("7ECC33DB-7255-4C6F-A416-F2030542BBD3")]
	[EventSaveable(EventSaveMode.AndFireEvent, "CameraLeftObject", EventGenerationFrequency.OncePerStarting)]
	public class CameraBuiltInLeftObjectDetectionEvent : CameraBuiltInIntrusionDetectionEvent
	{
		// Holds nothing itself; the list is only forwarded to the base constructor.
		public CameraBuiltInLeftObjectDetectionEvent(List<PointF> areaNormalizedCoordinates)
			: base(areaNormalizedCoordinates)
		{
		}

		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			// Produces "analyst. description" from two localized keys. The area points are not
			// part of the text.
			var analyst = "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst".Transform();
			var description = "Plugins.Cameras.Analysts.Events.LeftObjectDetection".Transform();
			return new Gardalor.Common.TextCollection($"{analyst}. {description}");
		}
	}
}
