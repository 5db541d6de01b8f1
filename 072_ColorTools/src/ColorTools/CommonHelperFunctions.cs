/*
 * Holds two stateless helpers. SizeMatcher checks whether a size computed through a
 * PerspectiveCalculator stays close to an expected size. GeometryHelper provides a
 * segment-crossing orientation test and a point-in-polygon test on WPF points and vectors.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace ColorTools
{
    public static class SizeMatcher
    {
        /// <summary>
        /// With no calculator every size is accepted. Otherwise measured/expected must lie strictly
        /// between 0.65 and 1.5; e.g. measured 100, y 40 and scale 2 give 100/80 = 1.25, which is
        /// accepted. When y * scale is zero, the division gives infinity or NaN and the check
        /// fails.
        /// </summary>
        public static Boolean IsWithinRatio(Int32 x, Int32 y, Double scale, Int32 objectSize, PerspectiveCalculator calculator, Double factor)
        {
            if (calculator == null)
                return true;

            Boolean isWithinRatio = false;

            Double measured = ComputeScaledValue(x, y, objectSize, calculator, factor);
            Double expected = y * scale;
            if (measured / expected < 1.5 && measured / expected > 0.65)
            {
                isWithinRatio = true;
            }

            return isWithinRatio;
        }

        private static Double ComputeScaledValue(Int32 x, Int32 y, Int32 objectSize, PerspectiveCalculator calculator, Double factor)
        {
            if (calculator == null)
                return 0;

            Double delta = 1.8;

            // Scales the calculator output by factor and divides by the constant 1.8; e.g. an
            // output of 90 with factor 1 gives 50.
            return calculator.ComputeVelocity(objectSize, x + y, 0) * factor / delta;
        }
    }

    public static class GeometryHelper
    {
        public static Int32 RotateVector(Point a, Point b, Point c, Point d)
        {
            if (IsRectEmpty(a, b, c, d))
                return 0;

            // Reached only when the bounding rectangles of ab and cd intersect. It returns 0
            // unless each segment's end points straddle or touch the other's line, and otherwise
            // the sign of the cross product of b-a and d-c as -1 or 1.
            if (IsSameSide(a, b, c, d) && IsSameSide(c, d, a, b))
            {
                Vector v1 = b - a;
                Vector v2 = d - c;
                Double direction = Vector.CrossProduct(v1, v2);
                if (direction < 0)
                {
                    return -1;
                }
                return 1;
            }
            return 0;
        }

        public static Boolean IsPointInPolygon(Point p, IReadOnlyList<Point> poly)
        {
            Boolean result = false;
            Int32 i = 0;
            Int32 j = poly.Count - 1;
            while (i < poly.Count)
            {
                // The edge from j to i must straddle the horizontal line through p, which also
                // keeps the divisor nonzero, and its crossing with that line must lie right of p.
                // E.g. square (0,0),(2,0),(2,2),(0,2) with p (1,1) toggles once, on the edge at x
                // 2, so the result is true.
                Boolean cond = ((poly[i].Y > p.Y) != (poly[j].Y > p.Y)) &&
                               (p.X < (((poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y)) + poly[i].X));

                if (cond)
                {
                    result = !result;
                }
                j = i++;
            }
            return result;
        }

        private static Boolean IsRectEmpty(in Point a, in Point b, in Point c, in Point d)
        {
            var rect1 = new Rect(a, b);
            var rect2 = new Rect(c, d);
            if (!rect1.IntersectsWith(rect2)) return true;
            return false;
        }

        private static Boolean IsSameSide(in Point a, in Point b, in Point c, in Point d)
        {
            Vector vAc = c - a;
            Vector vAd = d - a;
            Vector vAb = b - a;
            Double v1 = Vector.CrossProduct(vAc, vAb);
            Double v2 = Vector.CrossProduct(vAd, vAb);
            // True when c and d lie on opposite sides of line ab, or either one lies on it.
            if (v1 * v2 <= 0) return true;
            return false;
        }
    }
}
