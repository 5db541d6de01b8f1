/*
 * Holds one exported plate recognition record: event time, plate text and format, person names,
 * groups, reliability, speed, car brand and colour, and direction. AutoVprsSourceImport fills
 * every property from a raw archive event, and the exporter's JSON writer reads only some of them.
 */
using System;
using AccessRules;

namespace ConfigStorage.RequestProcessors.RawProcessors.PlateRecognizedEventExport
{
    [Serializable]
    [ConfigStorageRequest]
    public class AutoVPRSExportResult
    {
        private DateTime _timeUtc;
        private string _plateText;
        private string _lastName;
        private string _firstName;
        private string _patronymic;
        private string _groups;
        private string _plateTextFormat;
        private double _reliability;
        private double _speed;
        private string _carbrand;
        private string _carcolor;
        private string _direction;

        /// <summary>
        /// Filled from the raw event's EventTime and written as TimeUtc in the exported JSON.
        /// </summary>
        public DateTime TimeUtc
        {
            get
            {
                return _timeUtc;
            }
            set
            {
                _timeUtc = value;
            }
        }

        /// <summary>
        /// Written to the JSON as Numberplate; likewise, Groups becomes Group and Patronymic
        /// becomes PatronymicName.
        /// </summary>
        public string PlateText
        {
            get { return _plateText; }
            set { _plateText = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string Patronymic
        {
            get { return _patronymic; }
            set { _patronymic = value; }
        }

        public string Groups
        {
            get
            {
                return _groups;
            }
            set { _groups = value; }
        }

        public string PlateTextFormat
        {
            get { return _plateTextFormat; }
            set { _plateTextFormat = value; }
        }

        public double Reliability
        {
            get { return _reliability; }
            set { _reliability = value; }
        }

        public double Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public string Carbrand
        {
            get { return _carbrand; }
            set { _carbrand = value; }
        }

        public string Carcolor
        {
            get { return _carcolor; }
            set { _carcolor = value; }
        }

        /// <summary>
        /// Holds the name of the direction enum member that matches the stored number, or an empty
        /// string when no member matches.
        /// </summary>
        public string Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
    }
}
