/*
 * Turns two reference pairs, h1 at y1 and h2 at y2, into a model of a value that varies with
 * vertical position. The private constructor chooses a flat, linear or converging model and
 * precomputes baseHeight, slope, horizon and accelerationFactor. ComputeVelocity and
 * ComputeAcceleration then evaluate that model at a pixel row and scale the result back to pixels.
 */
using System;
using Gardalor.Analysis;

namespace ColorTools
{
    public class PerspectiveCalculator
    {
        private readonly bool isConverging;
        private readonly double baseHeight;
        private readonly double accelerationFactor;
        private readonly double horizon;
        private readonly double slope;

        public PerspectiveCalculator(PerspectiveSettings settings)
            : this(
                settings.H1,
                settings.H2,
                settings.Y1,
                settings.Y2)
        {
        }

        [Obsolete("Используй другой конструктор!")]
        public PerspectiveCalculator(BasePerspectiveInitialiseSettings settings)
            : this(
                settings.H1,
                settings.H2,
                settings.Y1,
                settings.Y2)
        {
        }

        /// <summary>
        /// Equal h values or equal y values give a flat model: a slope of 1000000 makes
        /// Interim/(slope*baseHeight) negligible, so the result is about baseHeight everywhere.
        /// </summary>
        private PerspectiveCalculator(double h1, double h2, double y1, double y2)
        {
            var oneSixth = 1.0 / 6.0;

            if (h1 == h2)
            {
                isConverging = false;
                horizon = 0;
                baseHeight = h1;
                slope = 1000000;
                return;
            }

            if (y1 == y2)
            {
                isConverging = false;
                baseHeight = (h1 + h2) / 2;
                horizon = 0;
                slope = 1000000;
                return;
            }

            // p is the change in y per change in h. A positive p gives the unbounded linear model,
            // and a negative p gives the converging model with a horizon.
            var dX = h1 - h2;
            var p = (y1 - y2) / dX;

            if (p > 0.0)
            {
                isConverging = false;
                slope = p;

                // The intercept is taken from the sample with the smaller y.
                if (y2 > y1)
                    baseHeight = h1 - y1 / slope;
                else
                    baseHeight = h2 - y2 / slope;
            }
            else
            {
                isConverging = true;
                baseHeight = 0;

                // For example, h1 0.1 at y1 0.1 and h2 0.3 at y2 0.5 give p = 0.4/−0.2 = −2,
                // baseHeight 0.1 + 0.05 = 0.15 and horizon 0.5 + 0.6 = 1.1.
                if (y2 > y1)
                {
                    baseHeight = h1 - y1 / p;
                    horizon = y2 - h2*p;
                }
                else
                {
                    baseHeight = h2 - y2 / p;
                    horizon = y1 - h1*p;
                }
            }

            // accelerationFactor is baseHeight²/6 when converging and baseHeight²/2 otherwise,
            // which is why ComputeAcceleration scales by frameHeight squared.
            if (isConverging)
            {
                var dT = baseHeight*oneSixth;
                accelerationFactor = baseHeight*dT;
            }
            else
            {
                accelerationFactor = baseHeight*baseHeight/2.0;
            }
        }

        /// <summary>
        /// position is a pixel row, and Interim = 1 − position/frameHeight is 0 at row frameHeight
        /// and 1 at row 0. margin is at least one pixel and is converted to a fraction of the
        /// frame.
        /// </summary>
        public double ComputeVelocity(double frameHeight, double position, double margin = 0)
        {
            margin = Math.Max(margin, 1);
            margin /= frameHeight;
            var Interim = 1.0 - position/frameHeight;
            double result;

            if (isConverging)
            {
                // Rows at or beyond the horizon minus margin return 0. For example, with
                // baseHeight 0.2, horizon 0.5, frameHeight 100 and row 75: Interim is 0.25 and
                // margin is 0.01, so the result is 0.2 × 0.5 × 100 = 10.
                if (Interim + margin >= horizon)
                    return 0;

                result = baseHeight*(1.0 - Interim/horizon);
            }
            else
            {
                // Equals baseHeight + Interim/slope, so the value grows linearly as Interim rises.
                result = baseHeight*(1.0 + Interim/(slope*baseHeight));
            }

            return result*frameHeight;
        }

        public double ComputeAcceleration(double frameHeight, double position, double margin = 0)
        {
            margin = Math.Max(margin, 1);
            margin /= frameHeight;
            var Interim = 1.0 - position/frameHeight;
            double result;

            if (isConverging)
            {
                if (Interim + margin >= horizon)
                    return 0;

                // Same example: dS is 0.5 and the factor is 0.04/6 ≈ 0.00667, so the result is ≈
                // 0.00167 × 10000 ≈ 16.7.
                var dS = 1.0 - Interim/horizon;
                result = accelerationFactor*dS*dS;
            }
            else
            {
                result = accelerationFactor*(1.0 + Interim/(slope*baseHeight));
            }

            return result*frameHeight*frameHeight;
        }
    }
}
