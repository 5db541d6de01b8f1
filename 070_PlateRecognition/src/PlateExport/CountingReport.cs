/*
 * Bundles the three result sets that CountingReportGenerator.GetData builds from one event list:
 * chart buckets merged across zones, one table row per zone-status event, and occupancy samples
 * summed over all zones per time cell. The lists are stored as given and returned unchanged.
 */
using System.Collections.Generic;

namespace PlateExport
{
    public class CountingReport
    {
        private readonly IReadOnlyList<ChartBucket> _chartDataByZone;
        private readonly IReadOnlyList<ZoneActivityRow> _tableDataByZone;
        private readonly IReadOnlyList<OccupancySample> _totalCountPerCell;
        
        public CountingReport(IReadOnlyList<ChartBucket> chartDataByZone, 
            IReadOnlyList<ZoneActivityRow> tableDataByZone, IReadOnlyList<OccupancySample> totalCountPerCell)
        {
            _chartDataByZone = chartDataByZone;
            _tableDataByZone = tableDataByZone;
            _totalCountPerCell = totalCountPerCell;
        }

        public IReadOnlyList<ChartBucket> ChartDataByZone()
        {
            return _chartDataByZone;
        }

        public IReadOnlyList<ZoneActivityRow> TableDataByZone()
        {
            return _tableDataByZone;
        }
        
        public IReadOnlyList<OccupancySample> TotalCountPerCells()
        {
            return _totalCountPerCell;
        }

    }
}
