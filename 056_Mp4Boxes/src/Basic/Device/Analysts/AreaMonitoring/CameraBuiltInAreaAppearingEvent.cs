/*
 * Defines the event for an area-appearing detection from the camera's built-in analytics. The
 * normalized area points go to the intrusion-detection base, and this class only supplies the
 * description text.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Basic.Device.Analysts.AreaMonitoring;
using Gardalor.RealTimeFrameProviding;
using CameraBuiltInIntrusionDetectionEvent = Basic.Device.Analysts.AreaMonitoring.CameraBuiltInIntrusionDetectionEvent;
using Mp4Boxes;
using CameraBuiltInAreaAppearingEvent = Basic.Device.Analysts.AreaMonitoring.CameraBuiltInAreaAppearingEvent;

namespace Basic.Device.Analysts.AreaMonitoring
{
	[EventTreePath(new[] {"EventTree.Device", "EventTree.Signals"})]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraAreaAppearingEvent")]
	[EventIsUsedInHttpApiAttribute]
	[Serializable]
	[ArchiveReadContext.EventRegistration]
	[Guid("EC334A7D-3642-49C9-90A9-1EAC9C27073F")]
	[EventSaveable(EventSaveMode.AndFireEvent, "CameraAreaAppearing", EventGenerationFrequency.OncePerStarting)]
	public class CameraBuiltInAreaAppearingEvent : CameraBuiltInIntrusionDetectionEvent
	{
		// Keeps no state of its own. The list of normalized area points is handed unchanged to the
		// base constructor.
		public CameraBuiltInAreaAppearingEvent(System.Collections.Generic.List<PointF> areaNormalizedCoordinates)
			: base(areaNormalizedCoordinates)
		{
		}

		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			// Each key is passed through Transform. The result is the analyst text, a period and a
			// space, then the detection text; with texts "X" and "Y" it reads "X. Y".
			var analyst = "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst".Transform();
			var description = "Plugins.Cameras.Analysts.Events.AreaAppearingDetected".Transform();
			return new Gardalor.Common.TextCollection($"{analyst}. {description}");
		}
	}
}
