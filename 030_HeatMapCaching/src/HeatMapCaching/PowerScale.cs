/*
 * Interpolates between entries of values linearly in position^exponent rather than in position.
 * The thresholds are built on the first call from that call's array length and reused on later
 * calls. An exponent near 0 leaves them null, so every call then returns 0.
 */
using System;

namespace HeatMapCaching
{
    #region Scale PowerScale

    internal class PowerScale : IByteScaler
    {
        double[] thresholds;

        readonly double exponent;

        public PowerScale(double exponent)
        {
            this.exponent = exponent;
        }

        public byte ScaleValues(byte[] values, double position)
        {
            int m = values.Length;

            if (m < 2)
            {
                return 0;
            }

            if (null == thresholds)
            {
                BuildThresholds(m);
            }

            if (thresholds == null)
            {
                return 0;
            }

            int n = 0;

            // Picks the segment whose two thresholds bracket position; if none does, segment 0 is
            // used.
            for (int i = 0; i < m - 1; i++)
            {
                if (thresholds[i] <= position
                    && thresholds[i + 1] >= position)
                {
                    n = i;
                    break;
                }
            }

  		    // Because thresholds[i]^exponent equals i*step, the result is a straight line through
  		    // the two entries in powered space. For example, exponent 2 with values {0,255} at
  		    // position 0.5 gives 255 * 0.25 = 63.75, which truncates to 63.
  		    var slope = (values[n + 1] - values[n]) /
                (Math.Pow(thresholds[n + 1], exponent) - Math.Pow(thresholds[n], exponent));

            return (byte)((Math.Pow(thresholds[n + 1], exponent) * values[n] - Math.Pow(thresholds[n], exponent) *
                values[n + 1]) / (Math.Pow(thresholds[n + 1], exponent) - Math.Pow(thresholds[n], exponent)) + slope *
                    Math.Pow(position, exponent));
        }

        void BuildThresholds(int count)
        {
            if (Math.Abs(exponent - 0.0) < 0.0001)
            {
                return;
            }

            thresholds = new double[count];

            var step = 1.0 / (count - 1);

            for (int i = 0; i < count; i++)
            {
                thresholds[i] = Math.Pow(step * i, 1.0 / exponent);
            }
        }
    }
    #endregion
}
