/*
 * Pairs the vehicles now in a parking zone with the zone's status events. It keeps the two
 * read-only lists exactly as passed in, without copying them, and returns them through getters.
 */
using System.Collections.Generic;
using PlateRecognition.Events;

namespace PlateExport
{
    public class ParkingZoneSnapshot
    {
        private readonly IReadOnlyList<ParkedVehicle> _vehicles;
        private readonly IReadOnlyList<ParkingZoneStatusUpdatedEvent> _statusEvents;

        public ParkingZoneSnapshot(IReadOnlyList<ParkedVehicle> currentCars, IReadOnlyList<ParkingZoneStatusUpdatedEvent> allZoneStatuses)
        {
            _vehicles = currentCars;
            _statusEvents = allZoneStatuses;
        }

        public IReadOnlyList<ParkedVehicle> GetVehicles()
        {
            return _vehicles;
        }

        public IReadOnlyList<ParkingZoneStatusUpdatedEvent> GetStatusEvents()
        {
            return _statusEvents;
        }
    }
}
