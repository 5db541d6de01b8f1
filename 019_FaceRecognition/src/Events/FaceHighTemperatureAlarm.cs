/*
 * Event for a face whose temperature raised an alarm. It carries the temperature and the face
 * rectangle and supplies a one-line text description.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.Events.Dto;
using Gardalor.RealTimeFrameProviding;

namespace FaceRecognition.Events
{
	[Serializable]
	[Guid("0ED0D3D9-69F3-424F-B364-410BAC21D0BC")]
	[EventSaveable(EventSaveMode.Full, "FaceHighTemperatureAlarm", EventGenerationFrequency.ManyTimesAtSec)]
	[MustHavePointer]
	[EventLocalizedName("FaceRecognitionPlugin.DetectedAlarmTemperatureFace")]
	[EventSource("F5F3730A-715B-402D-A660-EAAE2832A613")]
	[DistributeEventOnArchiveServer(distributeAsEvent: true, sendToInitiator: false)]
	[EventTreePath("EventTree.Analysers")]
	public class FaceHighTemperatureAlarm : RawEvent
	{
		/// <summary>
		/// Field numbers run from 0 to 4 in declaration order.
		/// </summary>
		[EventFieldSaveableOrScenariesUsable(0, false)]
		public double TemperatureDegreesCelsius;

		[EventFieldSaveableOrScenariesUsable(1, false)]
		public double FaceLeft;

		[EventFieldSaveableOrScenariesUsable(2, false)]
		public double FaceTop;

		[EventFieldSaveableOrScenariesUsable(3, false)]
		public double FaceWidth;

		[EventFieldSaveableOrScenariesUsable(4, false)]
		public double FaceHeight;

		/// <summary>
		/// Stores the values as given, with no range check on the temperature or the rectangle.
		/// </summary>
		public FaceHighTemperatureAlarm(DateTime eventTime,
			double temperatureDegreesCelsius,
			double faceLeft,
			double faceTop,
			double faceWidth,
			double faceHeight)
		{
			EventTime = eventTime;
			TemperatureDegreesCelsius = temperatureDegreesCelsius;
			FaceLeft = faceLeft;
			FaceTop = faceTop;
			FaceWidth = faceWidth;
			FaceHeight = faceHeight;
		}

		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			// The 00.0 format pads to two whole digits and rounds to one decimal, using the
			// current culture's separator: 37.56 gives "37.6" and 5 gives "05.0".
			return new Gardalor.Common.TextCollection(
				$"{EventNames.HighTemperatureAlarmEvent}: {TemperatureDegreesCelsius:00.0} °C");
		}
	}
}
