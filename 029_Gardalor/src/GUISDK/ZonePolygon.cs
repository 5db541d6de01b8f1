using System;
using System.Runtime.Serialization;
using System.Windows;
using Gardalor.Common;

namespace GUISDK
{
    /// <summary>
    /// Зона интереса в виде многоугольника
    /// </summary>
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class ZonePolygon
    {
        /// <summary>
        /// Имя зоны
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id зоны
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Точки полигона, заданного в относительных координатах (от 0 до 1)
        /// </summary>
        public Point[] Points { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ZonePolygon()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Имя зоны</param>
        public ZonePolygon(string name)
        {
            // The new zone starts as a square covering the middle half of the frame in relative
            // coordinates.
            Name = name;
            Id = Guid.NewGuid();

            // Точки полигона (примерно в центре)
            Point p1 = new Point(0.25, 0.25);
            Point p2 = new Point(0.75, 0.25);
            Point p3 = new Point(0.75, 0.75);
            Point p4 = new Point(0.25, 0.75);

            Points = new[] { p1, p2, p3, p4 };
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public ZonePolygon(ZonePolygon otherZonePolygon)
        {
            // Points is copied into a new array, so the copy can be edited without touching the
            // source; Id is kept, so both copies share the same identity.
            Name = otherZonePolygon.Name;
            Id = otherZonePolygon.Id;

            int length = otherZonePolygon.Points.Length;
            Points = new Point[length];
            Array.Copy(otherZonePolygon.Points, Points, length);
        }

        public ZonePolygon(string name, Point[] points)
        {
            Name = name;
            Id = Guid.NewGuid();
            // The caller's array is stored as is, not copied.
            Points = points;
        }

        public ZonePolygon(Guid id, string name, Point[] points)
        {
            Id = id;
            Name = name;
            Points = points;
        }

        /// <summary>
        /// Every deserialized polygon gets a fresh Id, so an Id saved before serialization is not
        /// preserved.
        /// </summary>
        [OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {
            Id = Guid.NewGuid();
        }
    }
}
