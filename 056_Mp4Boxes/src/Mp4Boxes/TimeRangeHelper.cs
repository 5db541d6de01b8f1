using System;

namespace Mp4Boxes
{
    public class TimeRangeHelper
    {
        /// <summary>
        ///     Проверяет, пересекается ли запрошенный отрезок времени с доступным, и возвращает их пересечение.
        /// </summary>
        /// <param name="requestedStart">
        ///     Запрошенный отрезок - начало.
        /// </param>
        /// <param name="requestedEnd">
        ///     Запрошенный отрезок - конец.
        /// </param>
        /// <param name="availableStart">
        ///     Доступный отрезок - начало.
        /// </param>
        /// <param name="availableEnd">
        ///     Доступный отрезок - конец.
        /// </param>
        /// <param name="overlap">
        ///     Результат.
        /// </param>
        public static bool TryGetOverlap(DateTime requestedStart, DateTime requestedEnd, DateTime availableStart, DateTime availableEnd, out TimeRange overlap)
        {
            overlap = new TimeRange();
            // A requested range that lies entirely before or entirely after the available range
            // has no overlap. Ranges that only touch at an endpoint still overlap.
            if (requestedStart < availableStart && requestedEnd < availableStart || requestedStart > availableEnd && requestedEnd > availableEnd) return false;

            // The overlap starts at the later of the two starts and ends at the earlier of the two
            // ends.
            overlap.SetStart(requestedStart < availableStart ? availableStart : requestedStart);
            overlap.SetEnd(requestedEnd > availableEnd ? availableEnd : requestedEnd);

            return true;
        }
    }
}
