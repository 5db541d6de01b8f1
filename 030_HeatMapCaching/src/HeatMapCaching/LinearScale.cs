/*
 * Interpolates linearly between neighbouring entries of values spread evenly over 0 to 1. For
 * example, values {0,100,200} at position 0.75 give index 1 and 100*0.5 + 200*0.5 = 150.
 */
using HeatMapCaching;

namespace HeatMapCaching
{
    #region Scale LinearScale

    internal class LinearScale : IByteScaler
    {
        public byte ScaleValues(byte[] values, double position)
        {
            int m = values.Length;

            if (m < 2)
            {
                return 0;
            }

            var step = 1.0 / (m - 1);
            // The 0.0001 offset keeps position 1.0 in the last segment.
            var index = (int)((position - 0.0001) / step);

            return (byte)(values[index] * ((index + 1) * step - position) / step + values[index + 1] * (position - index * step) / step);
        }
    }
    #endregion
}
