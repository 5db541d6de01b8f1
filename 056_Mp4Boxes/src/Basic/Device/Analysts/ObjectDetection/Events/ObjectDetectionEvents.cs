/*
 * Defines four detection events that each build a one-line description from localized text. Every
 * description starts with the translated built-in-analyst label, then a period and a space, then
 * the detection text. The face, person and plate events carry no data of their own, so their text
 * is always the same. The vehicle event stores which vehicle type was detected and localizes that
 * value when it is described.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;

namespace Basic.Device.Analysts.ObjectDetection.Events
{
    [Serializable]
    [EventTreePath("EventTree.Device", "EventTree.Signals")]
    [EventSaveable(EventSaveMode.Save, "CameraFaceDetection", EventGenerationFrequency.Rare)]
    [EventIsUsedInHttpApiAttribute]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.FaceDetectionEvent")]
    [EventRegistration]
    [Guid("9199FF8D-EC86-44B3-A24D-71A228C8E5A5")]
    public class CameraBuiltInFaceDetectionEvent : RawEvent
    {
        /// <summary>
        /// The converter argument is not used. The result is the translated analyst label and the
        /// translated face-detected text, joined as "label. text".
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var analyst = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            var face = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.FaceDetected");
            return new Gardalor.Common.TextCollection($"{analyst}. {face}");
        }
    }

    [Serializable]
    [Guid("90348270-31DA-44D6-8BE2-9C7CAEBED2ED")]
    [EventRegistration]
    [EventSaveable(EventSaveMode.Save, "CameraPersonDetection", EventGenerationFrequency.Rare)]
    [EventTreePath("EventTree.Device", "EventTree.Signals")]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.PersonDetectionEvent")]
    [EventIsUsedInHttpApiAttribute]
    public class CameraBuiltInPersonDetectionEvent : RawEvent
    {
        /// <summary>
        /// Same shape as the face event, with the person-detected key as the second part.
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var analyst = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            var person = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PersonDetected");
            return new Gardalor.Common.TextCollection($"{analyst}. {person}");
        }
    }

    [Serializable]
    [Guid("2EF24383-7C1B-4A04-AEEF-15F66B466020")]
    [EventRegistration]
    [EventSaveable(EventSaveMode.Save, "CameraPlateDetection", EventGenerationFrequency.Rare)]
    [EventTreePath("EventTree.Device", "EventTree.Signals")]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.PlateDetectionEvent")]
    [EventIsUsedInHttpApiAttribute]
    public class CameraBuiltInPlateDetectionEvent : RawEvent
    {
        /// <summary>
        /// Same shape again, with the plate-detected key. Unlike
        /// CameraBuiltInPlateRecognitionEvent, it holds no plate text.
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var analyst = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            var plate = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateDetected");
            return new Gardalor.Common.TextCollection($"{analyst}. {plate}");
        }
    }

    [Serializable]
    [Guid("93CFB485-566C-44D1-89AB-FA46E06DBB0F")]
    [EventRegistration]
    [EventSaveable(EventSaveMode.Save, "CameraVehicleDetection", EventGenerationFrequency.Rare)]
    [EventTreePath("EventTree.Device", "EventTree.Signals")]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.VehicleDetectionEvent")]
    [EventIsUsedInHttpApiAttribute]
    public class CameraBuiltInVehicleDetectionEvent : RawEvent
    {
        /// <summary>
        /// The enum is stored as its integer value in a readonly field. The vehicle type is fixed
        /// at construction and can only be read back by casting.
        /// </summary>
        public CameraBuiltInVehicleDetectionEvent(ObjectDetectionVehicleType objectType)
        {
            VehicleDetectionType = (int)objectType;
        }

        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.VehicleDetectionType")]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventEnumDescriptionForIntField(typeof(ObjectDetectionVehicleType))]
        public readonly int VehicleDetectionType;

        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var analyst = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            // Casts the stored int back to ObjectDetectionVehicleType, so that enum value's
            // localized description takes the place of a fixed detection key. The description
            // therefore varies with the vehicle type given to the constructor.
            var vehicle = EnumExtensions.GetLocalizedDescription((ObjectDetectionVehicleType)VehicleDetectionType);
            return new Gardalor.Common.TextCollection($"{analyst}. {vehicle}");
        }
    }
}
