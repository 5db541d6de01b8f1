using System;

namespace Mp4Boxes
{
    /// <summary>
    ///     This class makes discrete values out of continuous.
    ///     Possible range of original values is split into buckets, one for each discrete value.
    ///     Original value is replaced by the discrete value of the bucket it falls into.
    /// </summary>
    public class NormalizedValueMapper
    {
        /// <param name="normalizedLowValue">
        ///     Lower limit of original values.
        ///     </param>
        /// <param name="normalizedHighValue">
        ///     Higher limit of original values.
        ///     </param>
        /// <param name="normalizedDiscreteValues">
        ///     Normalized discrete values
        /// </param>
        /// <exception cref="System.Data.NoNullAllowedException" >if normalizedDiscreteValues is null </exception>
        /// <exception cref="ArgumentException" >if normalizedDiscreteValues is empty</exception>
        /// <param name="isCyclical">
        ///     If set, the result keeps the sign of the original value.
        ///     </param>
        public NormalizedValueMapper(int normalizedLowValue, int normalizedHighValue, int[] normalizedDiscreteValues, bool isCyclical = false)
        {
            // Fields are assigned before validation, so an invalid array fails in the constructor
            // and never at Map time.
            _normalizedDiscreteValues = normalizedDiscreteValues;
            _normalizedLowValue = normalizedLowValue;
            _normalizedHighValue = normalizedHighValue;
            _isCyclical = isCyclical;
            if (normalizedDiscreteValues == null)
                throw new System.Data.NoNullAllowedException($"{nameof(normalizedDiscreteValues)}");
            if (normalizedDiscreteValues.Length == 0)
                throw new ArgumentException($"{nameof(normalizedDiscreteValues)}.Length");
        }


        /// <summary>
        /// Example: with low 0, high 100 and values {10,20,30,40}, an input of 50 maps to bucket 2
        /// and gives 30. Out-of-range inputs are clamped to the first or last bucket.
        /// </summary>
        public int Map(int originalValue)
        {
            var countOfDiscreteValues = _normalizedDiscreteValues.Length;
            // Only the magnitude is bucketed, so -50 and 50 fall into the same bucket; the sign
            // comes back only in cyclical mode.
            var absOriginalValue = Math.Abs(originalValue);
            // Pay attention that the conversion sample range is Abs-ed from original.
            _linearAdjuster = new LinearInterpolator(_normalizedHighValue, _normalizedLowValue, countOfDiscreteValues, 0);
            // The cast truncates toward zero, so each bucket spans [k, k+1) of the interpolated
            // scale. The top value, 100, gives 4 and is clamped to 3.
            var normalizedAbs = (int)_linearAdjuster.Interpolate(absOriginalValue);
            var normalizedToGroup = MathUtils.Clamp(normalizedAbs, 0, countOfDiscreteValues - 1);
            
            var resultingValue = _normalizedDiscreteValues[normalizedToGroup];
            // In cyclical mode an input of zero yields zero whatever the bucket holds, since
            // Math.Sign(0) is 0.
            if (_isCyclical)
                resultingValue = resultingValue * Math.Sign(originalValue);
            return resultingValue;
        }


        private readonly int[] _normalizedDiscreteValues;
        private readonly int _normalizedLowValue;
        private readonly int _normalizedHighValue;
        private readonly bool _isCyclical;
        private LinearInterpolator _linearAdjuster;
    }
}
