/*
 * Defines the line crossing event and a derived setup event that is not used in scenarios. The
 * event holds a line number, an active flag, two end points and maximum X and Y values. The short
 * constructor chains to the full one. After deserialization, any maximum read as 0 is raised to
 * 1000.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;

namespace Basic.Device.Analysts.LineCrossing
{
	[EventTreePath(new[] {"EventTree.Device", "EventTree.Signals"})]
	[Serializable]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.LineCrossingDetectionEvent")]
	[EventIsUsedInHttpApiAttribute]
	[ArchiveReadContext.EventRegistration]
	[Guid("1975F3B0-EFE1-40C9-89AB-B4DC3DAEEA2D")]
	[EventSaveable(EventSaveMode.AndFireEvent, "cameralinecrossingdetection", EventGenerationFrequency.OncePerStarting)]
	public class CameraLineCrossingDetectionEvent : RawEvent
	{
		public CameraLineCrossingDetectionEvent(int lineId, bool isActive)
			: this(0, 0, 0, 0, lineId, isActive, 1, 1)
		{
		}

		public CameraLineCrossingDetectionEvent(int point1PositionX, int point1PositionY, int point2PositionX, int point2PositionY, int lineId, bool isActive, int maximumPossiblePositionX, int maximumPossiblePositionY)
		{
			Point1PositionX = point1PositionX;
			Point1PositionY = point1PositionY;
			Point2PositionX = point2PositionX;
			Point2PositionY = point2PositionY;
			LineId = lineId;
			IsActive = isActive;
			MaximumPossiblePositionX = maximumPossiblePositionX;
			MaximumPossiblePositionY = maximumPossiblePositionY;
		}

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.LineId")]
		[EventFieldSaveableOrScenariesUsable(0, false, true)]
		public int LineId;

		[EventFieldSaveableOrScenariesUsable(1, false, true)]
		[EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.IsActive")]
		[EventFieldIsUsedInHttpApiAttribute]
		public bool IsActive;

		// The end point fields use indexes 2 to 5 with false as the last attribute argument, while
		// LineId and IsActive pass true.
		[EventFieldSaveableOrScenariesUsable(2, false, false)] public int Point1PositionX;

		[EventFieldSaveableOrScenariesUsable(3, false, false)] public int Point1PositionY;

		[EventFieldSaveableOrScenariesUsable(4, false, false)] public int Point2PositionX;

		[EventFieldSaveableOrScenariesUsable(5, false, false)] public int Point2PositionY;

		// OptionalField lets data serialized without this field still be read. The field then
		// keeps the default 0, which OnDeserialized replaces.
		[OptionalField]
		[EventFieldSaveableOrScenariesUsable(6, false, false)] public int MaximumPossiblePositionX;

		[OptionalField]
		[EventFieldSaveableOrScenariesUsable(7, false, false)] public int MaximumPossiblePositionY;

		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			var analyst = "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst".Transform();
			var lineId = "Plugins.Cameras.Analysts.Events.LineId".Transform();

			if (IsActive)
			{
				var description = "Plugins.Cameras.Analysts.Events.LineCrossingDetected".Transform();
				var total = $"{description}. {lineId} {LineId}";
				return new Gardalor.Common.TextCollection($"{analyst}. {total}");
			}
			else
			{
				var description = "Plugins.Cameras.Analysts.Events.LineCrossingActivityEnded".Transform();
				var total = $"{description}. {lineId} {LineId}";
				return new Gardalor.Common.TextCollection($"{analyst}. {total}");
			}
		}

		// Runs after deserialization has filled the fields. A stored 0 and a missing optional
		// field both leave 0 here, so both become 1000.
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			if (MaximumPossiblePositionX == 0)
			{
				MaximumPossiblePositionX = 1000;
			}

			if (MaximumPossiblePositionY == 0)
			{
				MaximumPossiblePositionY = 1000;
			}
		}
	}

	/// <summary>
	/// Passes every argument unchanged to the matching base constructor and inherits the
	/// description and deserialization handling. It is kept out of scenarios and has no
	/// EventSaveable attribute.
	/// </summary>
	[Guid("4319B546-2E51-4C1B-9197-730133B4961B")]
	[Serializable]
	[ArchiveReadContext.EventRegistration]
	[EventNotUseInScenarios]
	public class CameraLineCrossingVisualizerSetupEvent : CameraLineCrossingDetectionEvent
	{
		public CameraLineCrossingVisualizerSetupEvent(int lineId, bool isActive)
			: base(lineId, isActive)
		{
		}

		public CameraLineCrossingVisualizerSetupEvent(int point1PositionX, int point1PositionY, int point2PositionX, int point2PositionY, int lineId, bool isActive, int maximumPossiblePositionX, int maximumPossiblePositionY)
			:
			base(point1PositionX, point1PositionY, point2PositionX, point2PositionY, lineId, isActive, maximumPossiblePositionX, maximumPossiblePositionY)
		{
		}
	}
}
