/*
 * Loitering event from a camera's built-in analyst. It inherits the intrusion event's storage of
 * the normalized area points and only changes the description, which becomes the analyst text
 * followed by ". " and the loitering text.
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
	[EventSaveable( EventSaveMode.Always, "CameraAreaLoitering", EventGenerationFrequency.Often )]
	[Guid( "CC1446C0-088F-49AD-9897-DC0F6AA317E2" )]
	[EventLocalizedName( "Plugins.Cameras.Analysts.Events.CameraAreaLoiteringEvent" )]
	[EventTreePath( new String[] { "EventTree.Device", "EventTree.Signals" } )]
	[ArchiveReadContext.EventRegistrationAttribute]
	[Serializable]
	public class CameraBuiltInAreaLoiteringEvent : CameraBuiltInIntrusionDetectionEvent
	{
		// The area points pass unchanged to the base constructor, which turns them into the two
		// coordinate byte arrays.
		public CameraBuiltInAreaLoiteringEvent( List<PointF> areaNormalizedCoordinates ) : base( areaNormalizedCoordinates ) { }

		public override Gardalor.Common.TextCollection GetDescription( IToStringConverter converter )
		{
			string analystDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst" );
			string eventDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.AreaLoiteringDetected" );
			return new Gardalor.Common.TextCollection( analystDescription + ". " + eventDescription );
		}
	}
}
