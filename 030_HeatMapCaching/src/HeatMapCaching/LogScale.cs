/*
 * Interpolates like LinearScale, but at log10(position * 1000) / 3 instead of position, which
 * stretches the low end. Position 0.1 maps to 2/3, and any position at or below 0.001 maps to 0.
 */
using System;

namespace HeatMapCaching
{
    #region Scale LogScale
    
    public class LogScale : IByteScaler
    {
        public byte ScaleValues(byte[] values, double position)
        {
            var m = position * 1000;

            if (m < 1) 
            {
                m = 1;
            }

            var n = Math.Log10(m) / Math.Log10(1000);

            int o = values.Length;

            if (o < 2)
            {
                return 0;
            }

            var step = 1.0 / (o - 1.0);
            var index = (int)((n - 0.0001) / step);

            return (byte)(
                (values[index] * ((index + 1) * step - n)) / step
                    + (values[index + 1] * (n - index * step)) / step);
        }
    }
    #endregion
}
