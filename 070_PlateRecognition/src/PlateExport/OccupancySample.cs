/*
 * Immutable point for the occupancy chart: a cell time and the sum of all zones' counts for that
 * cell, built by the generator's workload pass.
 */
using System;

namespace PlateExport
{
    public class OccupancySample
    {
        private readonly DateTime _time;
        private readonly int _totalAmount;
        
        public OccupancySample(DateTime time, int totalAmount)
        {
            _time = time;
            _totalAmount = totalAmount;
        }

        public DateTime Time()
        {
            return _time;
        }

        public int TotalAmount()
        {
            return _totalAmount;
        }
    }
}
