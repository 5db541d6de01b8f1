/*
 * Holds the recognized-plate event and the export row built from such data. The event stores its
 * text fields as char arrays behind string properties. It numbers every saveable field from 0 to
 * 22 and derives Width and Height from the plate box edges. An empty plate text reads back as the
 * Unknown caption, while IsUnrecognizedPlateEvent checks the raw field. AutoVPRSExportResult is a
 * flat serializable row that can keep its source event. Its Equals and CompareTo both use only
 * TimeUtc and PlateText.
 */
using System;
using System.Runtime.Serialization;
using PlateRecognition.Common;
using PlateRecognition.Settings;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using AutoVPRSPlugin.Core.Events;
using Markers;

namespace AutoVPRSPlugin
{
    /// <summary>
    /// Событие: Распознан номер автомобиля
    /// </summary>
    /// <remarks>
    /// В этом классе важно не удалять неиспользуемые свойства, т.к. они являются значениями для отправки через протокол HTTP
    /// </remarks>
    [Serializable]
    [EventMarker]
    [EventLocalizedName("AutoVPRSPlugin.PlateEvent.Recognized")]
    [EventTreePath("EventTree.Analysers", "EventTree.AutoVPRSPlugin")]
    [EventSource("5E779E1C-6AC9-4561-A004-1F4B11760B31")]
    [EventSourceAttribute("B102C212-4E53-3BA0-83A3-E761274BCBA9")]
    [Guid("C9D6D086-C965-4CF8-AEF6-85B3894E3A4A")]
    [EventSaveable(EventSaveMode.Always, "plates", EventGenerationFrequency.Normal)]
    [EventIsUsedInOnvifAttribute("tns1:VideoAnalytics/NumberPlateRecognized", "apkbg:Analytics/NumberPlateRecognized")]
    [EventIsUsedInHttpApiAttribute]
    [DistributeEventOnArchiveServerAttribute(false, true)]
    public class PlateRecognizedEvent : RawEvent
    {

        /// <summary>
        /// Slot numbers in EventFieldSaveableOrScenariesUsable run 0 through 22 across the fields
        /// below, each used once. CatalogId carries no such attribute.
        /// </summary>
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.IsIdentified")]
        [EventFieldSaveableOrScenariesUsable(0)]
        /// <summary>
        /// Сопоставлен со списком номеров
        /// </summary>
        [EventFieldIsUsedInOnvifAttribute]
        [EventFieldIsUsedInHttpApiAttribute]
        public bool IsIdentified;

        //catalog id
        public Guid CatalogId;

        /// <summary>
        /// The PlateText setter stores null for null or empty input. new string on a null char
        /// array yields an empty string, so the getter treats null and empty alike.
        /// </summary>
        [EventFieldIsUsedInOnvifAttribute]
        [EventFieldSaveableOrScenariesUsable(1, true, true)]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.PlateText")]
        char[] plateText;

        /// <summary>
        /// Like plateText, this is null when set from null or empty. The PlateTextFormat getter
        /// then returns an empty string, with no Unknown substitution.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(2, true)]
        char[] plateTextFormat;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(3)]
        public double Speed;

        [EventFieldSaveableOrScenariesUsable(4)]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.Realibility")]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldIsUsedInOnvifAttribute]
        public double Reliability;

        /// <summary>
        /// L is the left edge of the plate box, exposed to HTTP as Left. Width is R minus L, so
        /// L=100 and R=250 give a width of 150.
        /// </summary>
        [EventFieldIsUsedInHttpApiAttribute("Left")]
        [EventFieldSaveableOrScenariesUsable(5)]
        public double L;

        /// <summary>
        /// T is the top edge, exposed to HTTP as Top. Height is B minus T, so T=40 and B=70 give a
        /// height of 30.
        /// </summary>
        [EventFieldIsUsedInHttpApiAttribute("Top")]
        [EventFieldSaveableOrScenariesUsable(6)]
        public double T;

        /// <summary>
        /// R and B have no HTTP attribute, so HTTP clients see them only through Width and Height.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(7)]
        public double R;

        [EventFieldSaveableOrScenariesUsable(8)]
        public double B;

        /// <summary>
        /// The driver and car fields below stay null until set. Their string getters then return an
        /// empty string, because new string on a null array gives one.
        /// </summary>
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(9, true)]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.LastName")]
        char[] lastName;

        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.FirstName")]
        [EventFieldSaveableOrScenariesUsable(10, true)]
        [EventFieldIsUsedInHttpApiAttribute]
        char[] firstName;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.Patronymic")]
        [EventFieldSaveableOrScenariesUsable(11, true)]
        char[] patronymic;

        [EventFieldSaveableOrScenariesUsable(12, true)]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.Brand")]
        char[] carbrand;

        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.Color")]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(13, true)]
        char[] carcolor;

        [EventFieldSaveableOrScenariesUsable(14, true)]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.AdditionalInfo")]
        char[] additionalInfo;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.Group")]
        [EventFieldSaveableOrScenariesUsable(15, true)]
        char[] groups;

        /// <summary>
        /// The value is stored as a plain int, but it is described through the Directions enum for
        /// display.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(16, true)]
        [EventEnumDescriptionForIntField(typeof(Directions))]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.Direction")]
        int direction;

        /// <summary>
        /// OptionalField lets older serialized events that lack this field and the ones after it
        /// load without error. Missing fields keep their defaults: null, 0 or false.
        /// </summary>
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(17, false)]
        [OptionalField]
        public string ExternalId;

        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(18, false)]
        [OptionalField]
        public string ExternalOwnerId;

        [EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.ParkingTimeSec")]
        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(19, false)]
        public double ParkingTimeSec;

        [EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.ParkingTimeExceeded")]
        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(20, false)]
        public bool ParkingTimeExceeded;

        /// <summary>
        /// Текущее кол-во машин, которое будет прибавляться и вычитаться внутри отчёта
        /// (до щелчка нет смысла считать, полезно во вьювере событий)
        /// </summary>
        [EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.InitCount")]
        [EventFieldSaveableOrScenariesUsable(21, false)]
        [OptionalField]
        public int CurrentParkingCount;

        [OptionalField]
        [EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.ParkingCapacityReached")]
        [EventFieldSaveableOrScenariesUsable(22, false)]
        public bool CapacityExceeded;

        /// <summary>
        /// Текст номера с автомобиля.
        /// </summary>
        public string PlateText
        {
            // An unset or empty plate text reads as the localized Unknown caption, so this getter
            // never returns an empty string.
            get
            {
                var str = new string(plateText);

                if (str == "")
                    return BarrierReasons.Captions.ExtendedCaptions.Unknown();

                return str;
            }

            // Null and empty input both store null, which the getter then turns into the Unknown
            // caption.
            set => plateText = string.IsNullOrEmpty(value) ? null : value.ToCharArray();
        }

        public string PlateTextFormat
        {
            // Returns an empty string when the field is unset.
            get => new string(plateTextFormat);
            set => plateTextFormat = string.IsNullOrEmpty(value) ? null : value.ToCharArray();
        }

        /// <summary>
        /// No clamping is applied, so an R smaller than L gives a negative width.
        /// </summary>
        [EventPropertyIsUsedInHttpApi("Width")]
        public double Width => R - L;

        [EventPropertyIsUsedInHttpApi("Height")]
        public double Height => B - T;

        /// <summary>
        /// Фамилия водителя из БД.
        /// </summary>
        public string LastName
        {
            get => new string(lastName);
            // Unlike PlateText, an empty string here is stored as an empty array rather than null.
            // Reading it back gives an empty string either way.
            set => lastName = value?.ToCharArray();
        }

        /// <summary>
        /// Имя водителя из DB.
        /// </summary>
        public string FirstName
        {
            get => new string(firstName);
            set => firstName = value?.ToCharArray();
        }

        /// <summary>
        /// Отчество водителя из DB.
        /// </summary>
        public string Patronymic
        {
            get => new string(patronymic);
            set => patronymic = value?.ToCharArray();
        }

        /// <summary>
        /// Марка авто из DB.
        /// </summary>
        public string CarBrand
        {
            get => new string(carbrand);
            set => carbrand = value?.ToCharArray();
        }

        public string CarColor
        {
            get => new string(carcolor);
            set => carcolor = value?.ToCharArray();
        }

        public string AdditionalInfo
        {
            get => new string(additionalInfo);
            set => additionalInfo = value?.ToCharArray();

        }

        /// <summary>
        /// Список имен/id групп через запятую.
        /// </summary>
        public string Groups
        {
            get => new string(groups);
            set => groups = value?.ToCharArray();
        }

        /// <summary>
        /// Направление движение авто.
        /// </summary>
        public int Direction
        {
            get => direction;
            set => direction = value;
        }

        /// <summary>
        /// Определяет, является ли данное событие ошибочным.
        /// </summary>
        public bool IsUnrecognizedPlateEvent
        {
            // Reads the raw field rather than PlateText, because that property never returns an
            // empty string. The result is true when the text is null or empty.
            get
            {
                if (String.IsNullOrEmpty(new string(plateText)))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Other fields keep their defaults: driver and car details, CatalogId, ExternalId and the
        /// parking values.
        /// </summary>
        public PlateRecognizedEvent(string plateText, string plateTextFormat, DateTime time, double l, double t, double r, double b, double speed, double reliability, int direction)
        {
            PlateText = plateText;
            PlateTextFormat = plateTextFormat;
            // The inherited Comment gets the raw argument, not the PlateText property. An empty
            // plate therefore leaves Comment null or empty rather than set to the Unknown caption.
            Comment = plateText;                   
            EventTime = time;
            L = l;
            T = t;
            R = r;
            B = b;
            Speed = speed;
            Reliability = reliability;
            Direction = direction;
        }

        /// <summary>
        /// The converter is unused. An unrecognized plate is described by the Unknown caption
        /// alone. Otherwise the plate text, for example A123BC, is passed as the argument of
        /// string.Format with the EventIs template.
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            string eventDescription;
            if (IsUnrecognizedPlateEvent)
                eventDescription = this.PlateText;
            else
                eventDescription = string.Format(BarrierReasons.Resources.EventMessages.EventIs(), this.PlateText);

            return new Gardalor.Common.TextCollection(eventDescription);
        }
    }

    /// <summary>
    /// Экспортируемый запись
    /// </summary>
    [Serializable]
    [EventMarker]
    public class AutoVPRSExportResult : IEquatable<AutoVPRSExportResult>,IComparable<AutoVPRSExportResult>
    {
        /// <summary>
        /// These fields are a flat copy of event data prepared for export. Direction is kept as
        /// text here, while the event stores it as an int.
        /// </summary>
        private DateTime _timeUtc;
        
        private string _plateText;
        private string _lastName;
        private string _firstName;
        private string _patronymic;
        private string _groups;
        private string _plateTextFormat;
        private double _reliability;
        private double _speed;
        private string _carBrand;
        private string _carColor;
        private string _channels;
        private string _direction;

        /// <summary>
        /// OptionalField lets rows serialized without these three fields still load. They then come
        /// back as null, Guid.Empty and null.
        /// </summary>
        [OptionalField]
        private string _additionalInfo;
        [OptionalField]
        private Guid _channelId;

        /// <summary>
        /// This holds the source event. Because PlateRecognizedEvent is serializable, the whole
        /// event is serialized together with the row.
        /// </summary>
        [OptionalField]
        private PlateRecognizedEvent _plateEvent;

        public DateTime TimeUtc
        {
            get => _timeUtc;
            set => _timeUtc = value;
        }

        public string PlateText
        {
            get => _plateText;
            set => _plateText = value;
        }


        public string LastName
        {
            get => _lastName;
            set => _lastName = value;
        }

        public string FirstName
        {
            get => _firstName;
            set => _firstName = value;
        }

        public string Patronymic
        {
            get => _patronymic;
            set => _patronymic = value;
        }

        public string Groups
        {
            get => _groups;
            set => _groups = value;
        }

        public string PlateTextFormat
        {
            get => _plateTextFormat;
            set => _plateTextFormat = value;
        }

        public double Reliability
        {
            get => _reliability;
            set => _reliability = value;
        }

        public double Speed
        {
            get => _speed;
            set => _speed = value;
        }

        public string CarBrand
        {
            get => _carBrand;
            set => _carBrand = value;
        }

        public string CarColor
        {
            get => _carColor;
            set => _carColor = value;
        }

        public string Channels
        {
            get => _channels;
            set => _channels = value;
        }
        
        public string Direction
        {
            get => _direction;
            set => _direction = value;
        }

        /// <summary>
        /// Дополнительная информация
        /// </summary>
        public string AdditionalInfo
        {
            get => _additionalInfo;
            set => _additionalInfo = value;
        }
        /// <summary>
        /// Id канала.
        /// </summary>
        public Guid ChannelId
        {
            get => _channelId;
            set => _channelId = value;
        }

        /// <summary>
        /// Исходное событие.
        /// </summary>
        public PlateRecognizedEvent PlateEvent
        {
            get => _plateEvent;
            set => _plateEvent = value;
        }

        /// <summary>
        /// Only TimeUtc and PlateText are compared, so rows that differ in other fields still count
        /// as equal. The plate comparison uses ==, which is ordinal and case-sensitive.
        /// </summary>
        public bool Equals(AutoVPRSExportResult other)
        {
            if (other != null && TimeUtc == other.TimeUtc && PlateText == other.PlateText)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same two keys as Equals. A null other returns -1, so a non-null row sorts
        /// before null.
        /// </summary>
        public int CompareTo(AutoVPRSExportResult other)
        {
            if (other == null)
                return -1;

            var comp = TimeUtc.CompareTo(other.TimeUtc);
            if (comp != 0)
                return comp;

            // Ordinal comparison ranks a null plate text below any string. For equal times, A1
            // against B1 gives a negative result.
            return string.Compare(PlateText, other.PlateText, StringComparison.Ordinal);
        }
        
    }
}
