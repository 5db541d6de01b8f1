/*
 * Event raised for a detected or identified face. The main constructor fills it from a face
 * location, identity and attribute values, stores enums as integers and names as character arrays,
 * and builds the base Comment from the name parts. Attributes on the class and fields mark it for
 * saving, HTTP and ONVIF use and localized names. GetAttachments hands on the face id, rectangle
 * and similarity.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows;
using Gardalor.Events.Dto;
using Gardalor.RealTimeFrameProviding;
using FaceRecognition.Common;

namespace FaceRecognition.Events
{
	[EventIsUsedInHttpApi]
	[EventIsUsedInOnvif("tns1:VideoAnalytics/FaceDetected", "apkbg:Analytics/FaceDetected")]
	[EventSaveable(EventSaveMode.MetadataOnly, "FaceIdentified", EventGenerationFrequency.ManyTimesAtSec)]
	[MustHavePointer]
	[Guid("427F1CC3-2C2F-4F50-8865-56AE99C3610D")]
    [Serializable]
    [EventLocalizedName("FaceRecognitionPlugin.EventMainName")]
	public class FaceDetectedNotifyEvent : RawEvent
	{
		/// <summary>
		/// The field numbers in these attributes run from 0 to 21 in declaration order, with no
		/// gaps or repeats.
		/// </summary>
		[EventFieldSaveableOrScenariesUsable(0, false)]
		public Guid FaceId;
		[EventFieldSaveableOrScenariesUsable(1, false)]
		[EventFieldIsUsedInHttpApi]
		[EventFieldIsUsedInOnvif]
        [EventFieldLocalizedName("FaceRecognitionPlugin.IsIdentified")]
		public bool IsIdentified;

		#region Mapped fields

        /// <summary>
        /// Name fields are held as char arrays behind string properties; a null string is stored as
        /// a null array.
        /// </summary>
        [EventFieldIsUsedInOnvif]
		[EventFieldSaveableOrScenariesUsable(2, false)]
		[EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("FaceRecognitionPlugin.lastName")]
		private char[] lastName;

        [EventFieldIsUsedInOnvif]
        [EventFieldSaveableOrScenariesUsable(3, false)]
        [EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("FaceRecognitionPlugin.firstName")]
        private char[] firstName;

        [EventFieldSaveableOrScenariesUsable(4, false)]
        [EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("FaceRecognitionPlugin.patronymic")]
        private char[] patronymic;

        [EventFieldSaveableOrScenariesUsable(5, false)]
        [EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("FaceRecognitionPlugin.groups")]
        private char[] groups;

        [EventFieldSaveableOrScenariesUsable(6, false)]
        [EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("FaceRecognitionPlugin.additionalInfo")]
        private char[] additionalInfo;

		#endregion

        [EventFieldSaveableOrScenariesUsable(7, false)]
		[EventFieldIsUsedInHttpApi("Left")]
		public double FaceLeft;
        
        [EventFieldSaveableOrScenariesUsable(8, false)]
        [EventFieldIsUsedInHttpApi("Top")]
        public double FaceTop;

        [EventFieldSaveableOrScenariesUsable(9, false)]
        [EventFieldIsUsedInHttpApi("Width")]
        public double FaceWidth;

        [EventFieldSaveableOrScenariesUsable(10, false)]
        [EventFieldIsUsedInHttpApi("Height")]
        public double FaceHeight;
		
		/// <summary>
		/// The array is stored as given, not copied.
		/// </summary>
		[EventFieldSaveableOrScenariesUsable(11, false)]
		public byte[] BinaryIndex;

        /// <summary>
        /// From here on every field is an OptionalField, so data serialized without them still
        /// deserializes and leaves them at their defaults.
        /// </summary>
        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(12, false)]
        [EventFieldIsUsedInHttpApi]
        public double Similarity;

        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(13, false)]
        [EventFieldIsUsedInHttpApi]
        public int Age;

        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(14, false)]
        [EventFieldIsUsedInHttpApi]
        public int Gender;

        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(15, false)]
        [EventFieldIsUsedInHttpApi]
        public string ExternalId;


        /// <summary>
        /// Neither constructor assigns this field, so it stays 0 unless set directly.
        /// </summary>
        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(16, false)]
        [EventFieldIsUsedInHttpApi]
        public double TemperatureDegreesCelsius;

        /// <summary>
        /// Unlike the other optional fields, this one is also marked optional for reading.
        /// </summary>
        [EventFieldIsOptionalForReading]
        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(17, false)]
		[EventFieldIsUsedInHttpApi]
        public byte[] ImageBytes;

        /// <summary>
        /// Holds a FaceEmotion value as an int; the enum-description attribute names that type.
        /// </summary>
        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(18, false)]
        [EventFieldIsUsedInHttpApi]
        [EventEnumDescriptionForIntField(typeof(FaceEmotion))]
        [EventFieldLocalizedName("FaceRecognitionPlugin.Emotion")]
        public int Emotion;

        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(19, false)]
        [EventFieldIsUsedInHttpApi]
        public double EmotionConfidence;

        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(20, false)]
        [EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("FaceRecognitionPlugin.FaceCovered")]
        public bool IsFaceCovered;

        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(21, false)]
        [EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("FaceRecognitionPlugin.FaceRotated")]
        public bool IsRotated;

        #region property

        /// <summary>
        /// A null array reads back as an empty string, because new string over a null char array
        /// returns empty. A name set to null is therefore seen as "".
        /// </summary>
        public string LastName
        {
            get => new string(lastName);
            set => lastName = value?.ToCharArray();
        }

        public string FirstName
        {
            get => new string(firstName);
            set => firstName = value?.ToCharArray();
        }

        public string Patronymic
        {
            get => new string(patronymic);
            set => patronymic = value?.ToCharArray();
        }

        /// <summary>
        /// A single comma-separated string, which the converter splits into a trimmed list.
        /// </summary>
        public string Groups
        {
            get => new string(groups);
            set => groups = value?.ToCharArray();
        }

        public string AdditionalInfo
        {
            get => new string(additionalInfo);
            set => additionalInfo = value?.ToCharArray();
        }

        /// <summary>
        /// Unlike the fields above, this is an auto-property with its own HTTP attribute.
        /// </summary>
        [EventPropertyIsUsedInHttpApi]
        public Guid TrajectoryId { get; set; }

        #endregion

        public FaceDetectedNotifyEvent
        (DateTime timestamp, Guid faceId, string externalId, bool isIdent,
            string lastName, string firstName, string patronymic, string groups,
            string additionalInfo, Rect faceLocation, byte[] faceIndex, double similarity,
            int age, FaceGender gender, byte[] imageBytes, FaceEmotion emotion, double emoConf, Guid trajectoryId, bool isFaceCovered, bool isRotated)
		{
			// EventTime and Comment are inherited from the base event class.
			EventTime = timestamp;
			FaceId = faceId;
	        ExternalId = externalId;
			LastName = lastName;
			FirstName = firstName;
			Patronymic = patronymic;
		    Groups = groups;
		    AdditionalInfo = additionalInfo;
            TrajectoryId = trajectoryId;

			IsIdentified = isIdent;
			// The face Rect is split into four doubles: Rect(0.1, 0.2, 0.3, 0.4) gives left 0.1,
			// top 0.2, width 0.3 and height 0.4.
			FaceLeft = faceLocation.X;
			FaceTop = faceLocation.Y;
			FaceWidth = faceLocation.Width;
			FaceHeight = faceLocation.Height;
            BinaryIndex = faceIndex;
            Similarity = similarity;
            Age = age;
            // Enums are stored as their integer values.
            Gender = (int)gender;
            ImageBytes = imageBytes;
            Emotion = (int)emotion;
            EmotionConfidence = emoConf;
		    IsFaceCovered = isFaceCovered;
		    IsRotated = isRotated;
			// Comment joins the non-empty name parts with single spaces. Last name "A", an empty
			// first name and patronymic "C" give "A C". When all three are empty, Comment is not
			// assigned here.
			if (!string.IsNullOrEmpty(lastName))
			{
				Comment = lastName;
			}

			if (!string.IsNullOrEmpty(firstName))
			{
				Comment = string.IsNullOrEmpty(Comment) ? firstName : Comment + " " + firstName;
			}

			if (!string.IsNullOrEmpty(patronymic))
			{
				Comment = string.IsNullOrEmpty(Comment) ? patronymic : Comment + " " + patronymic;
			}
            ImageBytes = imageBytes;
		}

		/// <summary>
		/// Builds a detection event from a high-temperature alarm but copies only its time and face
		/// rectangle. The face id, names, similarity and temperature keep their default values.
		/// </summary>
		public FaceDetectedNotifyEvent(FaceHighTemperatureAlarm faceHighTemperatureAlarmEvent)
		{
			EventTime= faceHighTemperatureAlarmEvent.EventTime;
			FaceLeft = faceHighTemperatureAlarmEvent.FaceLeft;
			FaceTop = faceHighTemperatureAlarmEvent.FaceTop;
			FaceWidth = faceHighTemperatureAlarmEvent.FaceWidth;
			FaceHeight = faceHighTemperatureAlarmEvent.FaceHeight;
		}

		public override object GetAttachments()
		{
			// The arguments go in the order width, height, left, top, which differs from the field
			// order.
			return new FaceDetectedNotifyEventAttachment(FaceId, FaceWidth, FaceHeight, FaceLeft, FaceTop, Similarity);
		}
	}
}
