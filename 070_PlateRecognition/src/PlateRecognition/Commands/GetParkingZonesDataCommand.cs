/*
 * Serializable request for data on a list of zone ids, exposed read-only. The list reference is
 * kept as passed, and null is not rejected.
 */
using System;
using System.Collections.Generic;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class GetParkingZonesDataCommand
    {
        private IReadOnlyList<Guid> _zoneIds;
        public GetParkingZonesDataCommand(IReadOnlyList<Guid> zoneIds)
        {
            _zoneIds = zoneIds;
        }

        public IReadOnlyList<Guid> ZoneIds
        {
            get { return _zoneIds; }
        }
    }
}
