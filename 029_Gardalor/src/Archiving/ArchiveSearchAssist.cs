using System;
using Gardalor.Common;

namespace Gardalor.Archiving
{
    /// <summary>
    /// Типы операторов сравнения базы данных архива.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public enum ArchiveDbDataComparisonTypes
    {
        /// <summary>
        /// Меньше (&lt).
        /// </summary>
        Smaller = 1,
        /// <summary>
        /// Меньше или равно (&lt=).
        /// </summary>
        SmallerOrEqual = 2,
        /// <summary>
        /// Равно (=).
        /// </summary>
        Equal = 3,
        /// <summary>
        /// Больше либо равно (&gt=).
        /// </summary>
        BiggerOrEqual = 4,
        /// <summary>
        /// Больше (&gt).
        /// </summary>
        Bigger = 5,
        /// <summary>
        /// Не равно (&lt&gt).
        /// </summary>
        NotEqual = 6,
        /// <summary>
        /// Вхождение в виде SQL.
        /// </summary>
        Like = 7,
        /// <summary>
        /// Вхождение в диапазон.
        /// </summary>
        InRangeInclusive = 8,
        /// <summary>
        /// Вхождение целого в виде набора.
        /// </summary>
        Containing = 9,
        /// <summary>
        /// Strictly between the two values of a pair (the face age filter).
        /// </summary>
        BetweenExclusive = 10
    }

    /// <summary>
    /// Перечень значений искомого кадра.
    /// </summary>
    public enum ArchiveFrameSearchDirection
    {
        /// <summary>
        /// Ближайший кадр (при наличии кадра в искомой метке времени – будет возвращен он).
        /// </summary>
        Near = 0,
        /// <summary>
        /// Ищется кадр ближайший, но меньше искомой метки времени (s &lt; ts).
        /// </summary>
        Greater = 1,
        /// <summary>
        /// Ищется кадр ближайший, но больше искомой метки времени (s &gt; ts).
        /// </summary>
        Less = 2,
    }
}
