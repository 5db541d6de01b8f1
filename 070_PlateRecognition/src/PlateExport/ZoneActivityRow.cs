/*
 * Immutable table row describing one zone-status event: its time, the zone's name, the zone's
 * reported count, the plate text, the plate's vehicle groups and the travel direction. Values are
 * set once in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using PlateRecognition.Common;
using AutoVPRSPlugin.Core.Events;

namespace PlateExport
{
    public class ZoneActivityRow
    {
        private readonly DateTime _time;
        private readonly string _zone;
        private readonly int _count;
        private readonly string _plate;
        /// <summary>
        /// Empty rather than null when the generator finds no record for the plate.
        /// </summary>
        private readonly IReadOnlyList<CarGroup> _groups;
        private readonly Directions _direction;
        
        public ZoneActivityRow(DateTime time, string zone, int count,
            string plate, IReadOnlyList<CarGroup> groups, Directions direction)
        {
            _time = time;
            _zone = zone;
            _count = count;
            _plate = plate;
            _groups = groups;
            _direction = direction;
        }

        public DateTime Time()
        {
            return _time;
        }

        public string Zone()
        {
            return _zone;
        }

        public int Count()
        {
            return _count;
        }

        public string PlateText => _plate;

        public IReadOnlyList<CarGroup> Groups => _groups;

        public Directions Direction => _direction;
    }
}
