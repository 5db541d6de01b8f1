/*
 * Defines the audio detection event from the camera's built-in analytics. It stores the detection
 * kind as a readonly int and describes itself as the analyst label followed by the localized kind.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;
using CameraBuiltInAudioDetectionEvent = Basic.Device.Analysts.AudioDetection.CameraBuiltInAudioDetectionEvent;

namespace Basic.Device.Analysts.AudioDetection
{
	[EventTreePath(new[] { "EventTree.Device", "EventTree.Signals" })]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraAudioDetectEvent")]
	[EventIsUsedInHttpApiAttribute]
	[Serializable]
	[ArchiveReadContext.EventRegistration]
	[Guid("AAE701A7-CE63-4465-834F-9D794439194B")]
	[EventSaveable(EventSaveMode.AndFireEvent, "CameraAudioDetect", EventGenerationFrequency.OncePerStarting)]
	public class CameraBuiltInAudioDetectionEvent : RawEvent
	{
		public CameraBuiltInAudioDetectionEvent(AudioDetectionType audioDetectionType)
		{
			// The enum is kept as its int value. Because the field is readonly, it cannot change
			// after the constructor returns.
			AudioDetectionType = (int)audioDetectionType;
		}

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.AudioDetectionType")]
		[EventFieldSaveableOrScenariesUsable(0, false, true)]
		[EventEnumDescriptionForIntField(typeof(AudioDetectionType))]
		public readonly int AudioDetectionType;

		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			var analyst = "Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst".Transform();
			// The int is cast back to AudioDetectionType for its localized text, so the result has
			// the form "analyst. kind".
			var audioDetectionType = ((AudioDetectionType)AudioDetectionType).GetLocalizedDescription();
			return new Gardalor.Common.TextCollection($"{analyst}. {audioDetectionType}");			
		}
	}
}
