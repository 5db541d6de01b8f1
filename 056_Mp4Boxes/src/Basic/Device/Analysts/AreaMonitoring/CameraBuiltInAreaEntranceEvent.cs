/*
 * Area-entrance event from a camera's built-in analyst. It keeps the base intrusion event's
 * storage of the area polygon as X and Y byte arrays. It only replaces the description, which
 * becomes the analyst text and the entrance text joined by ". ".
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
	[EventSaveable( EventSaveMode.Always, "CameraAreaEntrance", EventGenerationFrequency.Often )]
	[Guid( "CDDF2325-6964-42AC-8E99-78C43E040158" )]
	[EventLocalizedName( "Plugins.Cameras.Analysts.Events.CameraAreaEntranceEvent" )]
	[EventTreePath( new String[] { "EventTree.Device", "EventTree.Signals" } )]
	[ArchiveReadContext.EventRegistrationAttribute]
	[Serializable]
	public class CameraBuiltInAreaEntranceEvent : CameraBuiltInIntrusionDetectionEvent
	{
		// The points go straight to the base constructor, which splits them into separate X and Y
		// coordinate arrays.
		public CameraBuiltInAreaEntranceEvent( List<PointF> areaNormalizedCoordinates ) : base( areaNormalizedCoordinates ) { }

		public override Gardalor.Common.TextCollection GetDescription( IToStringConverter converter )
		{
			string analystDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst" );
			string eventDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.AreaEntranceDetected" );
			return new Gardalor.Common.TextCollection( analystDescription + ". " + eventDescription );
		}
	}
}
