/*
 * Serializable settings for one parking zone: an id, a name, a capacity, entry and exit channel
 * lists, the allowed stay time, and data for resetting the count. The name constructor creates a
 * new zone with its own random id. The copy constructor clones a zone and keeps its id.
 * GetDefaultZone names a first zone from a localized string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Markers;

namespace PlateRecognition.Settings
{
    /// <summary>
    /// Настройки зоны парковки
    /// </summary>
    [Serializable]
    [EventMarker]
    public class ParkingZoneSettings
    {
        /// <summary>
        /// Set only by the constructors, since ZoneId has no setter.
        /// </summary>
        private Guid _zoneId;
        private string _zoneName;
        private int _maxCount;
        /// <summary>
        /// InChannels and OutChannels return these lists by reference, so callers add and remove
        /// channels on the live lists.
        /// </summary>
        private List<Guid> _inChannels;
        private List<Guid> _outChannels;
        private double _maxAllowedTimeMinutes;
        private DateTime _zeroCountingTimeUtc;
        private ResetPeriodType _countingPeriodType;

        /// <summary>
        /// Defaults for a new zone: capacity 50, 60 allowed minutes, the counting start set to the
        /// current UTC time, no reset period, and empty channel lists.
        /// </summary>
        public ParkingZoneSettings(string name)
        {
            _zoneId = Guid.NewGuid();
            _zoneName = name;
            _maxCount = 50;
            _inChannels = new List<Guid>();
            _outChannels = new List<Guid>();
            _maxAllowedTimeMinutes = 60;
            _zeroCountingTimeUtc = DateTime.UtcNow;
            _countingPeriodType = ResetPeriodType.None;
        }

        /// <summary>
        /// Keeps the source's ZoneId, so the copy stands for the same zone. The channel lists are
        /// new, so later edits to one do not reach the other.
        /// </summary>
        public ParkingZoneSettings(ParkingZoneSettings other)
        {
            _zoneId = other.ZoneId;
            _zoneName = other.ZoneName;
            _maxCount = other.MaxCount;
            _inChannels = new List<Guid>(other.InChannels);
            _outChannels = new List<Guid>(other.OutChannels);
            _maxAllowedTimeMinutes = other.MaxAllowedTimeMinutes;
            _zeroCountingTimeUtc = other.ZeroCountingTimeUtc;
            _countingPeriodType = other.CountingPeriodType;
        }

        public Guid ZoneId
        {
            get { return _zoneId; }
        }

        public string ZoneName
        {
            get { return _zoneName; }
            set { _zoneName = value; }
        }

        public int MaxCount
        {
            get { return _maxCount; }
            set { _maxCount = value; }
        }

        public List<Guid> InChannels
        {
            get { return _inChannels; }
        }

        public List<Guid> OutChannels
        {
            get { return _outChannels; }
        }

        /// <summary>
        /// Union of entry and exit channels with no duplicates, built anew on each read; the order
        /// is not guaranteed. Example: in {A, B} and out {B, C} give the three ids A, B and C.
        /// </summary>
        public IReadOnlyList<Guid> AllChannels
        {
            get
            {
                var allChannels = new HashSet<Guid>(_inChannels);
                foreach (var channel in _outChannels)
                {
                    allChannels.Add(channel);
                }

                return allChannels.ToList();
            }
        }

        public double MaxAllowedTimeMinutes
        {
            get { return _maxAllowedTimeMinutes; }
            set { _maxAllowedTimeMinutes = value; }
        }

        public DateTime ZeroCountingTimeUtc
        {
            get { return _zeroCountingTimeUtc; }
            set { _zeroCountingTimeUtc = value; }
        }

        public ResetPeriodType CountingPeriodType
        {
            get { return _countingPeriodType; }
            set { _countingPeriodType = value; }
        }

        public static ParkingZoneSettings GetDefaultZone()
        {
            return new ParkingZoneSettings(BarrierReasons.LocalizedStrings.GetParkingZoneName() + " 1");
        }
    }
}
