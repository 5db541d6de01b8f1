/*
 * Describes an alert zone in the tracker's coordinates: its kind (a crossing line or an area), the
 * direction of movement that matters, and the points that outline it. Two enums list the zone
 * kinds and directions, and each value carries a Description key. A zone is either restored as
 * given through the JSON constructor, or built from a kind alone. That second path picks a fresh
 * identifier, a localized default name and a default point set inside the unit square, then sets
 * the direction to DirectionOne. The properties only read the private fields, but Points hands out
 * the stored list itself, so callers can change its contents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;


namespace CommonTools.Algorithms.Tracking
{
    /// <summary>
    /// Тип тревожной зоны
    /// </summary>
    [Serializable, Obfuscation(ApplyToMembers = true, Exclude = false)]
    public enum AlertZoneType
    {
        /// <summary>
        /// Пересечение линий траекторий
        /// </summary>
        [Description("Common.Tracker.TrackerUtils.DescriptionLineIntersection")]
        LineIntersection,
        /// <summary>
        /// Движение в зоне
        /// </summary>
        [Description("Common.Tracker.TrackerUtils.DescriptionMovingInZone")]
        MovingInZone,
        /// <summary>
        /// Длительное нахождение в зоне
        /// </summary>
        [Description("Common.Tracker.TrackerUtils.DescriptionLongTimeZoneMoving")]
        LongTimeZoneMoving,
    }

    /// <summary>
    /// Направление движения тревожной зоны
    /// </summary>
    [Serializable, Obfuscation(ApplyToMembers = true, Exclude = false)]
    public enum AlertZoneDirection
    {
        /// <summary>
        /// В обе стороны
        /// </summary>
        [Description("Common.Tracker.TrackerUtils.DescriptionBothDirection")]
        Both,
        /// <summary>
        /// В основную сторону
        /// </summary>
        [Description("Common.Tracker.TrackerUtils.DescriptionDirectionOne")]
        DirectionOne,
        /// <summary>
        /// В альтернативную сторону
        /// </summary>
        [Description("Common.Tracker.TrackerUtils.DescriptionDirectionSecond")]
        DirectionSecond,
    }

    /// <summary>
    /// Тревожная зона, представленная во внутренней системе координат трекера
    /// </summary>
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Exclude = false)]
    public class AlertZone
    {
        /// <summary>
        /// Json.NET restores a zone through this constructor. It stores every argument as given,
        /// keeping the points list by reference and doing no checks, so a null name or null points
        /// stay null.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public AlertZone(Guid zoneId, string name, AlertZoneType type, List<Point> points, AlertZoneDirection direction)
        {
            _zoneId = zoneId;
            _name = name;
            _type = type;
            _points = points;
            _direction = direction;
        }

        /// <summary>
        /// Creates a new zone of the given kind with a fresh Guid. The Init helper chosen by the
        /// kind sets the name and the default points, and the direction is then always
        /// DirectionOne.
        /// </summary>
        public AlertZone(AlertZoneType type)
        {
            _zoneId = Guid.NewGuid();
            _type = type;
            switch (type)
            {
                case AlertZoneType.LineIntersection:
                    InitLineIntersection();
                    break;
                case AlertZoneType.LongTimeZoneMoving:
                    InitLongTimeZoneMoving();
                    break;
                case AlertZoneType.MovingInZone:
                    InitMovingZone();
                    break;
                // Any value outside the three members, such as a cast integer, falls back to the
                // moving-zone defaults, the same as MovingInZone.
                default:
                    InitMovingZone();
                    break;
            }
            _direction = AlertZoneDirection.DirectionOne;
        }

        /// <summary>
        /// Идентификатор зоны
        /// </summary>
        public Guid ZoneId
        {
            get { return _zoneId; }
        }

        /// <summary>
        /// Имя зоны
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Тип зоны
        /// </summary>
        public AlertZoneType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Точки зоны
        /// </summary>
        public List<Point> Points
        {
            get
            {
                return _points;
            }
        }

        /// <summary>
        /// Направление в которое происходит тревожное событие
        /// </summary>
        public AlertZoneDirection Direction
        {
            get { return _direction; }
        }

        /// <summary>
        /// Тревожная зона
        /// </summary>
        public bool IsZoneAlert
        {
            // True for the two area kinds, MovingInZone and LongTimeZoneMoving. It is false only
            // for LineIntersection, whose two points form a segment rather than an outline.
            get
            {
                return (_type == AlertZoneType.MovingInZone || _type == AlertZoneType.LongTimeZoneMoving);
            }
        }

        /// <summary>
        /// Default outline for MovingInZone: the whole unit square, with its four corners listed in
        /// order around the edge.
        /// </summary>
        private void InitMovingZone()
        {
            _name = Localization.Resources.Strings.ZoneNames.GetMovingZoneName();
            _points = new List<Point>()
            {
                new Point(0.0, 0.0),
                new Point(1.0, 0.0),
                new Point(1.0, 1.0),
                new Point(0.0, 1.0)
            };
        }

        /// <summary>
        /// Default segment for LineIntersection: two points on the diagonal, from (0.25, 0.25) to
        /// (0.75, 0.75), in the middle of the unit square.
        /// </summary>
        private void InitLineIntersection()
        {
            _name = Localization.Resources.Strings.ZoneNames.GetLineName();
            _points = new List<Point>()
            {
                new Point(0.25, 0.25),
                new Point(0.75, 0.75)
            };
        }

        /// <summary>
        /// Default outline for LongTimeZoneMoving: the central square from 0.25 to 0.75 on both
        /// axes, 0.5 on a side.
        /// </summary>
        private void InitLongTimeZoneMoving()
        {
            _name = Localization.Resources.Strings.ZoneNames.GetLongTimeZoneName();
            _points = new List<Point>()
            {
                new Point(0.25, 0.25),
                new Point(0.75, 0.25),
                new Point(0.75, 0.75),
                new Point(0.25, 0.75)
            };
        }

        /// <summary>
        /// No setters are exposed, so only the constructors and the Init helpers assign these
        /// fields.
        /// </summary>
        private Guid _zoneId;
        private string _name;
        private AlertZoneType _type;
        private List<Point> _points;
        private AlertZoneDirection _direction;
    }
}
