using System;
using System.Collections.Generic;
using System.Linq;

namespace Mp4Boxes
{
    /// <summary>
    ///     Класс для линейного пересчёта значений из одного диапазона в другой.
    /// </summary>
    public class LinearInterpolator
    {
        public LinearInterpolator()
        {
        }

        /// <summary>
        /// The source range is [l0, l1] and the target range is [someValuesY0, someValuesY1]; the
        /// endpoints correspond by order, so reversed ranges invert the mapping.
        /// </summary>
        public LinearInterpolator(double l0, double l1, double someValuesY0, double someValuesY1)
        {
            SetSourceRange(l0, l1);
            SetTargetRange(someValuesY0, someValuesY1);
        }

        public LinearInterpolator(double l0, double l1)
        {
            SetSourceRange(l0, l1);
        }

        public void SetTargetRange(double someValuesY0, double someValuesY1)
        {
            _someValuesMin = someValuesY0;
            _someValuesMax = someValuesY1;
        }

        public void SetSourceRange(double l0, double l1)
        {
            // Equal endpoints make Interpolate divide by zero, giving infinity or NaN and not an
            // exception.
            _lMin = l0;
            _lMax = l1;
        }

        /// <summary>
        ///     С учетом диапазонов, заданных с помощью SetSourceRange и SetTargetRange,
        ///     возвращаем значение из целевого диапазона.
        /// </summary>
        public double Interpolate(double yOnEtalonLine)
        {
            // y = (x - x1) / (x2 - x1) * (y2 - y1) + y1
            return ComputeInterpolation(yOnEtalonLine, _lMax, _lMin, _someValuesMax, _someValuesMin);
        }

        /// <summary>
        ///     С учетом диапазонов, заданных с помощью SetSourceRange и SetTargetRange,
        ///     возвращаем значение из исходного диапазона.
        /// </summary>
        public double InverseInterpolate(double yOnSourceLine)
        {
            // (x - x1) / (x2 - x1) = (y - y1) / (y2 - y1)
            // x = ((x1 - x2) * y - y2 * x1 + x2 * y1) / (y1 - y2)
            return ComputeInverseInterpolation(yOnSourceLine, _lMax, _lMin, _someValuesMax, _someValuesMin);
        }

        /// <summary>
        ///     Пересчитывает значение из диапазона [l0; l1] в диапазон [someValuesY0; someValuesY1].
        /// </summary>
        public static double ComputeInterpolation(double yOnEtalonLine, double l0, double l1, double someValuesY0, double someValuesY1)
        {
            // y = (x - x1) / (x2 - x1) * (y2 - y1) + y1
            return  (yOnEtalonLine - l0) / (l1 - l0) * (someValuesY1 - someValuesY0) + someValuesY0;
        }

        /// <summary>
        ///     Пересчитывает значение из диапазона [someValuesY0; someValuesY1] в диапазон [l0; l1].
        /// </summary>
        public static double ComputeInverseInterpolation(double yOnSourceLine, double l0, double l1,
            double someValuesY0, double someValuesY1)
        {
            // (x - x1) / (x2 - x1) = (y - y1) / (y2 - y1)
            // x = ((x1 - x2) * y - y2 * x1 + x2 * y1) / (y1 - y2)
            return ((l0 - l1) * yOnSourceLine - someValuesY1 * l0 + l1 * someValuesY0) / (someValuesY0 - someValuesY1);
        }

        /// <summary>
        /// Из имеющихся значений находим то что ближе всего к заданному.
        /// </summary>
        public static int FindClosestValue(IEnumerable<int> values, int idealValue)
        {
            // Throws InvalidOperationException on an empty sequence. On ties, >= picks the later
            // value: for {4,6} and ideal 5 it returns 6.
            return values.Aggregate(
                (valueWithMinDifference, currentListValue) =>
                Math.Abs(valueWithMinDifference - idealValue) >= Math.Abs(currentListValue - idealValue)
                    ? currentListValue
                    : valueWithMinDifference);
        }

        private double _lMin;
        private double _lMax;
        private double _someValuesMin;
        private double _someValuesMax;
    }
}
