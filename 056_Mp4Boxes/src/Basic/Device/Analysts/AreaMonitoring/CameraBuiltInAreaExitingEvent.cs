/*
 * Area-exiting event from a camera's built-in analyst. It reuses the base intrusion event's
 * coordinate storage and only overrides the description, returning the analyst text and the
 * exiting text joined by ". ".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

using Mp4Boxes;

namespace Basic.Device.Analysts.AreaMonitoring
{
	[EventIsUsedInHttpApiAttribute]
	[EventSaveable( EventSaveMode.Always, "CameraAreaExiting", EventGenerationFrequency.Often )]
	[Guid( "A13BF94A-5519-4D29-AE17-27454272373D" )]
	[EventLocalizedName( "Plugins.Cameras.Analysts.Events.CameraAreaExitingEvent" )]
	[EventTreePath( new String[] { "EventTree.Device", "EventTree.Signals" } )]
	[ArchiveReadContext.EventRegistrationAttribute]
	[Serializable]
	public class CameraBuiltInAreaExitingEvent : CameraBuiltInIntrusionDetectionEvent
	{
		// The coordinates are handled only by the base constructor, which stores the X and Y
		// values as separate byte arrays.
		public CameraBuiltInAreaExitingEvent( List<PointF> areaNormalizedCoordinates ) : base( areaNormalizedCoordinates ) { }

		public override Gardalor.Common.TextCollection GetDescription( IToStringConverter converter )
		{
			string analystDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst" );
			string eventDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.AreaExitingDetected" );
			return new Gardalor.Common.TextCollection( analystDescription + ". " + eventDescription );
		}
	}
}
