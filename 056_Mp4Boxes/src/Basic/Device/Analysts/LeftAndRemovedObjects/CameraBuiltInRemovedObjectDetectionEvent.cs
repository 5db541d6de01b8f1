/*
 * Defines the removed-object detection event. It forwards the normalized area points to the
 * intrusion-detection base and overrides only the description.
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
	[Serializable]
	[EventIsUsedInHttpApiAttribute]
	[ArchiveReadContext.EventRegistration]
	[Guid("96D0B58C-47F4-416C-8439-B822BD583C8C")]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraRemovedObjectDetectEvent")]
	[EventSaveable(EventSaveMode.AndFireEvent, "CameraRemovedObject", EventGenerationFrequency.OncePerStarting)]
	public class CameraBuiltInRemovedObjectDetectionEvent : CameraBuiltInIntrusionDetectionEvent
	{
		// Stores nothing here; the coordinate list is passed on to the base constructor untouched.
		public CameraBuiltInRemovedObjectDetectionEvent(List<PointF> areaNormalizedCoordinates)
			: base(areaNormalizedCoordinates)
		{
		}

		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			// Gives "analyst. description" built from two localized keys. The area points do not
			// appear in the text.
			var analyst = "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst".Transform();
			var description = "Plugins.Cameras.Analysts.Events.RemovedObjectDetection".Transform();
			return new Gardalor.Common.TextCollection($"{analyst}. {description}");
		}
	}
}
