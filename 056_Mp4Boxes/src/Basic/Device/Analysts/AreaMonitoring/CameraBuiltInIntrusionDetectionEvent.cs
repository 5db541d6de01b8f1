/*
 * Intrusion event from a camera's built-in analyst, which also serves as the base of the area
 * entrance, exiting and loitering events. The constructor splits the area polygon into X and Y
 * float arrays and copies each into a raw byte array stored in a saveable field.
 * GetNormalizedCoordinates reverses this and pairs the values back into points. The description
 * joins the analyst text and the intrusion text with ". ".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

using Mp4Boxes;

namespace Basic.Device.Analysts.AreaMonitoring
{
	[EventIsUsedInHttpApiAttribute]
	[EventSaveable( EventSaveMode.Always, "CameraIntrusionDetection", EventGenerationFrequency.Often )]
	[Guid( "5F86E9CE-BAF7-4414-9323-D0FC6CBD49C6" )]
	[EventLocalizedName( "Plugins.Cameras.Analysts.Events.CameraIntrusionDetectionEvent" )]
	[EventTreePath( new String[] { "EventTree.Device", "EventTree.Signals" } )]
	[ArchiveReadContext.EventRegistrationAttribute]
	[Serializable]
	public class CameraBuiltInIntrusionDetectionEvent : RawEvent
	{
		// Each coordinate takes 4 bytes, so n points give n*4 bytes in each of the two arrays.
		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 0, false )]
		protected readonly Byte[] NormalizedXCoordinates;

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 1, false )]
		protected readonly Byte[] NormalizedYCoordinates;

		// Example: points (0.1, 0.2) and (0.5, 0.6) give X floats {0.1, 0.5} and Y floats {0.2,
		// 0.6}, each stored as 8 bytes. An empty list gives empty arrays.
		public CameraBuiltInIntrusionDetectionEvent( List<PointF> areaNormalizedCoordinates ) : base()
		{
			float[] normalizedXCoordinates = areaNormalizedCoordinates.Select( point => point.X ).ToArray();
			NormalizedXCoordinates = SerializeCoordinates( normalizedXCoordinates );
			float[] normalizedYCoordinates = areaNormalizedCoordinates.Select( point => point.Y ).ToArray();
			NormalizedYCoordinates = SerializeCoordinates( normalizedYCoordinates );
		}

		public override Gardalor.Common.TextCollection GetDescription( IToStringConverter converter )
		{
			string analystDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst" );
			string eventDescription = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.IntrusionDetected" );
			return new Gardalor.Common.TextCollection( analystDescription + ". " + eventDescription );
		}

		public List<PointF> GetNormalizedCoordinates()
		{
			float[] normalizedXCoordinates = DeserializeCoordinates( NormalizedXCoordinates );
			float[] normalizedYCoordinates = DeserializeCoordinates( NormalizedYCoordinates );
			// Zip pairs X and Y by index and stops at the shorter array, so matching lengths are
			// needed to get every point back.
			return normalizedXCoordinates.Zip( normalizedYCoordinates, ( x, y ) => new PointF( x, y ) ).ToList();
		}

		private static Byte[] SerializeCoordinates( Single[] coordinates )
		{
			Byte[] serializedCoordinates = new Byte[coordinates.Length * 4];
			// BlockCopy copies the floats' raw memory, so the bytes use the machine's native byte
			// order.
			Buffer.BlockCopy( coordinates, 0, serializedCoordinates, 0, serializedCoordinates.Length );
			return serializedCoordinates;
		}

		private static Single[] DeserializeCoordinates( Byte[] serializedCoordinates )
		{
			// Integer division by 4 drops any trailing bytes that do not form a whole float. For
			// example, 8 bytes give 2 floats.
			float[] coordinates = new Single[serializedCoordinates.Length / 4];
			Buffer.BlockCopy( serializedCoordinates, 0, coordinates, 0, serializedCoordinates.Length );
			return coordinates;
		}
	}
}
