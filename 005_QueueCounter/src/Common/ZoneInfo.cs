/*
 * Snapshot of a zone carried by visualization events: id, name, polygon points, current count and
 * a rectangle. All values are stored as given in get-only properties, with no scaling or checks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PluginContracts;

namespace QueueCounter.Common
{
    [Serializable]
    [DoNotObfuscate]
    public sealed class ZoneInfo
    {
        public Guid Id { get; }
        public string Name { get; }
        public IReadOnlyList<Point> PolygonPoints { get; }
        public int CurrentCount { get; }
        public Rect RelRect { get; }

        public ZoneInfo(Guid id, string name, IReadOnlyList<Point> polygonPoints, int currentCount, Rect relRect)
        {
            Id = id;
            Name = name;
            PolygonPoints = polygonPoints;
            CurrentCount = currentCount;
            RelRect = relRect;
        }
    }
}
