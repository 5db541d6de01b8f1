/*
 * Holds one plate recognition result and turns it into a localized, readable description. A
 * six-argument constructor sets the core plate data and the event time. A longer constructor
 * chains to it and adds speed, confidence and three resource keys (violation, vehicle colour,
 * vehicle type), translating each key into cached text at construction. GetDescription joins fixed
 * labels, the plate text, a localized direction, the lane, a localized country and a tail from
 * GetAdditionalString. That tail skips any optional field left at zero or empty.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;

namespace Basic.Device.Analysts.PlateRecognition
{
    [Serializable]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.PlateRecognitionEvent")]
    [EventTreePath("EventTree.Device", "EventTree.Signals")]
    [EventSaveable(EventSaveMode.Save, "CameraBuiltInPlateRecognition", EventGenerationFrequency.Rare)]
    [EventIsUsedInHttpApiAttribute]
    [EventRegistration]
    [Guid("57ACFC1E-7420-4E4C-9B4F-EEBD1950E2E8")]
    public class CameraBuiltInPlateRecognitionEvent : RawEvent
    {
        /// <summary>
        /// Holds the same GUID literal as the class's Guid attribute.
        /// </summary>
        public static readonly Guid EventGuid = new Guid("57ACFC1E-7420-4E4C-9B4F-EEBD1950E2E8");

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.PlateRecognitionPlateText")]
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        public readonly string PlateText;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(1, false, true)]
        public readonly string Direction;

        [EventFieldSaveableOrScenariesUsable(2, false, false)]
        [EventFieldIsUsedInHttpApiAttribute]
        public readonly byte[] PlateImage;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(3, false, true)]
        public readonly string Country;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(4, false, true)]
        public readonly int LaneNumber;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(5, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.PlateRecognitionSpeed")]
        public readonly int Speed;

        /// <summary>
        /// Marked NonSerialized, so binary serialization drops this translated text.
        /// ViolationResource below is kept, and GetAdditionalString rebuilds the text from that key
        /// rather than from this field.
        /// </summary>
        [NonSerialized]
        [EventFieldSaveableOrScenariesUsable(6, false, false)]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.PlateRecognitionViolation")]
        public readonly string Violation;

        [EventFieldSaveableOrScenariesUsable(7, false, true)]
        public readonly string ViolationResource;

        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.PlateRecognitionRecognitionConfidenceLevel")]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(8, false, true)]
        public readonly int RecognitionConfidenceLevel;

        /// <summary>
        /// Likewise not serialized. VehicleColorResource carries the key that the description is
        /// rebuilt from.
        /// </summary>
        [NonSerialized]
        [EventFieldSaveableOrScenariesUsable(9, false, false)]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.PlateRecognitionVehicleColor")]
        public readonly string VehicleColor;

        [EventFieldSaveableOrScenariesUsable(10, false, true)]
        public readonly string VehicleColorResource;

        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.PlateRecognitionVehicleType")]
        [EventFieldSaveableOrScenariesUsable(11, false, false)]
        [EventFieldIsUsedInHttpApiAttribute]
        public readonly string VehicleType;

        [EventFieldSaveableOrScenariesUsable(12, false, true)]
        public readonly string VehicleTypeResource;

        /// <summary>
        /// Runs the six-argument constructor first through this(...), then fills in the optional
        /// fields. Defaults of 0 and "" mean absent: with all defaults, GetAdditionalString returns
        /// an empty string.
        /// </summary>
        public CameraBuiltInPlateRecognitionEvent(string plateText, string direction,
            byte[] plateImage, string country, int laneNumber, DateTime eventDateTimeUtc,
            int speed = 0, string violationResource = "", int confidenceLevel = 0,
            string colorResource = "", string vehicleTypeResource = "") : this(
            plateText, direction, plateImage, country, laneNumber, eventDateTimeUtc)
        {
            Speed = speed;
            RecognitionConfidenceLevel = confidenceLevel;
            ViolationResource = violationResource;
            // GetValueFromResource gives "" for a null or empty key, so Violation is "" rather
            // than null when no violation is supplied.
            Violation = GetValueFromResource(violationResource);
            VehicleColorResource = colorResource;
            VehicleColor = GetValueFromResource(colorResource);
            VehicleTypeResource = vehicleTypeResource;
            VehicleType = GetValueFromResource(vehicleTypeResource);
        }

        /// <summary>
        /// Used alone, this constructor leaves Speed and RecognitionConfidenceLevel at 0 and every
        /// resource and translated field null. The description helpers treat null the same as
        /// empty.
        /// </summary>
        public CameraBuiltInPlateRecognitionEvent(string plateText, string direction,
            byte[] plateImage, string country, int laneNumber, DateTime eventDateTimeUtc)
        {
            PlateText = plateText;
            Direction = direction;
            PlateImage = plateImage;
            Country = country;
            LaneNumber = laneNumber;
            // Comment is set to the plate text, so the plate number also appears in that inherited
            // member.
            Comment = plateText;
            EventTime = eventDateTimeUtc;
        }

        /// <summary>
        /// The converter is unused. For example, take plate "AB123", direction "forward", lane 2,
        /// country "NON" and no extras. The result reads "analyst label. performed label: AB123.
        /// direction label: forward text. lane label: 2. country label: unknown text " and ends
        /// with a space, because the additional string is empty.
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var analyst = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            var rn = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionPerformed");
            var direction = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionDirection");
            var lnString = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionLaneNumber");
            var countryString = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionCountry");
            var localizedCountry = GetLocalizedCountry();
            var localizedDirection = GetLocalizedDirection();
            var additionalString = GetAdditionalString();
            return new Gardalor.Common.TextCollection($"{analyst}. {rn}: {PlateText}. {direction}: {localizedDirection}. {lnString}: {LaneNumber}. {countryString}: {localizedCountry} {additionalString}");
        }

        /// <summary>
        /// Maps three known values by exact, case-sensitive comparison. Any other value, including
        /// null, is returned unchanged, so an unexpected direction word is shown raw rather than
        /// causing a failure.
        /// </summary>
        public string GetLocalizedDirection()
        {
            if (Direction == "forward")
            {
                return StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionDirectionForward");
            }
            
            if (Direction == "backward")
            {
              return StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionDirectionBackward");
            }
            
            if (Direction == "unknown")
            {
                return StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionUnknown");
            }

            return Direction;
        }
        
        /// <summary>
        /// Only the exact code "NON" is translated to the unknown text. Every other country code is
        /// shown as received.
        /// </summary>
        public string GetLocalizedCountry()
        {
            if (Country == "NON")
            {
                return StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.PlateRecognitionUnknown");
            }

            return Country;
        }

        /// <summary>
        /// The pieces always come in this order: violation, speed, colour, type, confidence. Each
        /// piece ends with ". " so they concatenate cleanly. The method works from the resource
        /// keys, not from the cached translated fields.
        /// </summary>
        public string GetAdditionalString()
        {
            var violationString = GetAdditionalFieldString("Plugins.Cameras.Analysts.Events.PlateRecognitionViolation",
                   ViolationResource);
            var vehicleColorString =
                GetAdditionalFieldString("Plugins.Cameras.Analysts.Events.PlateRecognitionVehicleColor",
                    VehicleColorResource);
            var vehicleTypeString =
                GetAdditionalFieldString("Plugins.Cameras.Analysts.Events.PlateRecognitionVehicleType",
                    VehicleTypeResource);
            var speedString = GetAdditionalFieldString("Plugins.Cameras.Analysts.Events.PlateRecognitionSpeed", Speed);
            var confidenceLevelString = GetAdditionalFieldString("Plugins.Cameras.Analysts.Events.PlateRecognitionRecognitionConfidenceLevel", RecognitionConfidenceLevel);
            return violationString + speedString + vehicleColorString + vehicleTypeString + confidenceLevelString;
        }

        /// <summary>
        /// For example, a key translated to "Red" gives "colour label: Red. ", while a null or ""
        /// key gives "". Both translations run before the check, even when the result is discarded.
        /// </summary>
        private static string GetAdditionalFieldString(string fieldName, string valueResource)
        {
            var fieldString = StringTransformerProvider.Transform(fieldName);
            var valueString = GetValueFromResource(valueResource);
            return valueResource == null || valueResource == string.Empty
                ? string.Empty
                : $"{fieldString}: {valueString}. ";
        }

        /// <summary>
        /// Zero counts as absent, so a speed or confidence of exactly 0 is never shown. Speed 60
        /// gives "speed label: 60. ".
        /// </summary>
        private static string GetAdditionalFieldString(string fieldName, int fieldValue)
        {
            var fieldString = StringTransformerProvider.Transform(fieldName);
            return fieldValue == 0
                ? string.Empty
                : $"{fieldString}: {fieldValue}. ";
        }

        /// <summary>
        /// Guards the lookup so that Transform is never called with a null or empty key; such keys
        /// yield "" instead.
        /// </summary>
        private static string GetValueFromResource(string resource)
        {
            var valueString = string.Empty;
            if (resource != null && resource != string.Empty)
            {
                valueString = StringTransformerProvider.Transform(resource);
            }

            return valueString;
        }
    }
}
