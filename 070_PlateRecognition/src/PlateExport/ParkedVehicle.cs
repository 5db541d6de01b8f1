/*
 * Stores one vehicle's stay in a parking zone and derives its timing facts once, in the
 * constructor. The stay length is departure minus arrival. From that length and the zone's
 * MaxAllowedTimeMinutes, the constructor works out whether any time was recorded, how much of the
 * stay is overtime, and whether the stay went over the limit. Every field is readonly and exposed
 * through getters, so an instance never changes after construction.
 */
using System;
using System.Collections.Generic;
using PlateRecognition.Common;
using PlateRecognition.Settings;

namespace PlateExport
{
    public class ParkedVehicle
    {
        private readonly string _plateText;
        private readonly DateTime _entryTime;
        private readonly Guid _sessionId;
        private readonly DateTime _exitTime;
        private readonly bool _isPermitted;
        private readonly bool _isExempt;
        private readonly bool _hasParkingTime;
        private readonly IReadOnlyList<CarGroup> _groups;
        private readonly ParkingZoneSettings _zoneSettings;
        private readonly TimeSpan _overtime;
        private readonly bool _isOvertime;
        private readonly TimeSpan _parkingDuration;


        /// <summary>
        /// The stored fields must be assigned before the derived values below, because those
        /// calculations read the fields through the getters.
        /// </summary>
        public ParkedVehicle(string plateText, DateTime arrived, DateTime departed,
            bool allowed, bool isVip, IReadOnlyList<CarGroup> groups, ParkingZoneSettings settings, Guid trackId)
        {
            _plateText = plateText;
            _entryTime = arrived;
            _exitTime = departed;
            _isPermitted = allowed;
            _isExempt = isVip;
            _groups = groups;
            _zoneSettings = settings;
            _sessionId = trackId;


            _parkingDuration = GetExitTime() - GetEntryTime();
            // A zero-length stay gives false. If departure is before arrival, the duration is
            // negative and this is still true.
            _hasParkingTime = GetDuration() != TimeSpan.Zero;
            // Example: a 90-minute stay with a 60-minute limit gives 30 minutes of overtime. A
            // 45-minute stay gives a negative value, which is clamped to zero on the next line.
            var time = GetDuration() - TimeSpan.FromMinutes(GetZoneSettings().MaxAllowedTimeMinutes);
            _overtime = time > TimeSpan.Zero ? time : TimeSpan.Zero;
            // The comparison is strict, so a stay of exactly the limit, such as 60 of 60 minutes,
            // is not overtime.
            _isOvertime = GetDuration().TotalMinutes > GetZoneSettings().MaxAllowedTimeMinutes;
        }

        public string PlateText => _plateText;

        public DateTime GetEntryTime()
        {
            return _entryTime;
        }

        public Guid GetSessionId()
        {
            return _sessionId;
        }

        public DateTime GetExitTime()
        {
            return _exitTime;
        }

        public bool GetIsPermitted()
        {
            return _isPermitted;
        }

        public bool GetIsExempt()
        {
            return _isExempt;
        }

        public bool GetHasParkingTime()
        {
            return _hasParkingTime;
        }

        public IReadOnlyList<CarGroup> Groups => _groups;

        public ParkingZoneSettings GetZoneSettings()
        {
            return _zoneSettings;
        }

        public TimeSpan GetOvertime()
        {
            return _overtime;
        }

        public bool GetIsOvertime()
        {
            return _isOvertime;
        }

        public TimeSpan GetDuration()
        {
            return _parkingDuration;
        }
    }
}
