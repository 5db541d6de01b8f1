using System;
using System.Reflection;
using System.Windows;

namespace CommonTools.Algorithms.Tracking
{
    /// <summary>
    /// Структура узла траектории
    /// </summary>
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Exclude = false)]
    public sealed class TrajectoryNode
    {
        public TrajectoryNode(Rect objRect, DateTime time, TrackerObjectData data, bool createdByMosse)
        {
            ObjRect = objRect;
            Time = time;
            Data = data;
            CreatedByMosse = createdByMosse;
        }

        /// <summary>
        /// Положение объекта (прямоугольник)
        /// </summary>
        public Rect ObjRect { get; }

        /// <summary>
        /// Время записи положения
        /// </summary>
        public DateTime Time { get; }

        /// <summary>
        /// Положение объекта (точка). Центр ObjRect
        /// Width = 0.0; Height = 0.0
        /// </summary>
        public Point ObjPoint
        {
            get
            {
                // ObjPoint is the centre of ObjRect, computed on each access.
                return new Point(ObjRect.Left + ObjRect.Width / 2.0,
                                 ObjRect.Top + ObjRect.Height / 2.0);
            }
        }

        public bool CreatedByMosse { get; }
        
        public TrackerObjectData Data { get; }
    }
}
