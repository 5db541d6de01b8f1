/*
 * Stateless geometry and settings helpers. One class maps a sensitivity level to a tracker
 * settings object and inflates a size. The other measures sizes, distances and midpoints for
 * double, float and short points, and builds evenly spaced points along a segment or along a
 * parallel segment shifted sideways. Vector2D carries direction vectors: ComputeDirection produces
 * them and ComputeLineOffsets crosses them against a gate direction.
 */
using System;
using System.Windows;
using Gardalor.Analysis.TrackerNS;
using AnalysisEngine;

namespace HeatmapTracking
{
    public static class SensitivityMapper
    {
        /// <summary>
        /// Scales both sides by 1.15 and adds a small constant that differs per axis, so width 100
        /// becomes 115.02 and height 100 becomes about 115.0267.
        /// </summary>
        public static Size InflateSize(Size source)
        {
            var newWidth = source.Width * 1.15 + 0.02;
            var newHeight = source.Height * 1.15 + 10.0 / 375;
            return new Size(newWidth, newHeight);
        }

        /// <summary>
        /// Builds a fresh settings object per call and sets two fields by level. Min and Low set
        /// both fields to the same value, while Default, Medium and Max keep the first at 1 and
        /// raise the second from 0.6 through 0.7 to 1. Any other enum value throws
        /// ArgumentException.
        /// </summary>
        public static FlowTrackerSettings GetSensitivityParameters(OpticalFlowSensitivity opticalFlowSensitivity)
        {
            FlowTrackerSettings residualParams = new FlowTrackerSettings();

            switch (opticalFlowSensitivity)
            {
                case OpticalFlowSensitivity.Min:
                    residualParams.AsTmk8TlD1R.bBjmk4GNYea.rlXmkeGlMKB = 0.1f;
                    residualParams.l6WmkKRtbxd = 0.1f;
                    break;

                case OpticalFlowSensitivity.Low:
                    residualParams.AsTmk8TlD1R.bBjmk4GNYea.rlXmkeGlMKB = 0.4f;
                    residualParams.l6WmkKRtbxd = 0.4f;
                    break;

                case OpticalFlowSensitivity.Default:
                    residualParams.AsTmk8TlD1R.bBjmk4GNYea.rlXmkeGlMKB = 1f;
                    residualParams.l6WmkKRtbxd = 0.6f;
                    break;

                case OpticalFlowSensitivity.Medium:
                    residualParams.AsTmk8TlD1R.bBjmk4GNYea.rlXmkeGlMKB = 1f;
                    residualParams.l6WmkKRtbxd = 0.7f;
                    break;

                case OpticalFlowSensitivity.Max:
                    residualParams.AsTmk8TlD1R.bBjmk4GNYea.rlXmkeGlMKB = 1f;
                    residualParams.l6WmkKRtbxd = 1f;
                    break;

                default:
                    throw new ArgumentException($"Unsupported value {opticalFlowSensitivity}");
            }

            return residualParams;
        }
    }

    public static class GeometryHelpers
    {
        /// <summary>
        /// Reduces a size to one number, and an unrecognised measure falls back to the average; a
        /// 30 by 40 size gives 30, 40, 35 or 50 for Min, Max, Average or Euclid.
        /// </summary>
        public static double MeasureSize(Size size, PeopleCounting.Server.OpticalFlow.Logic.MeasureType measure)
        {
            double height = size.Height;
            double width = size.Width;
            switch (measure)
            {
                case PeopleCounting.Server.OpticalFlow.Logic.MeasureType.Min:
                    return Math.Min(height, width);
                case PeopleCounting.Server.OpticalFlow.Logic.MeasureType.Max:
                    return Math.Max(height, width);
                case PeopleCounting.Server.OpticalFlow.Logic.MeasureType.Average:
                    return (height + width) / 2;
                case PeopleCounting.Server.OpticalFlow.Logic.MeasureType.Euclid:
                    return Math.Sqrt(Math.Pow(height, 2) + Math.Pow(width, 2));

                default:
                    return (height + width) / 2;
            }
        }

        /// <summary>
        /// Generates N points from p to q
        /// </summary>
        /// <param name="p">Start point</param>
        /// <param name="q">End point</param>
        /// <param name="N">Number of points (including start and end)</param>
        public static Point[] InterpolatePoints(Point p, Point q, int N)
        {
            var res = new Point[N];
            // The step is chosen so that index N-1 lands exactly on q; for p=(0,0), q=(10,0) and
            // N=3 the step is 5, giving 0, 5 and 10.
            var dx = (q.X - p.X) / (N - 1);
            var dy = (q.Y - p.Y) / (N - 1);

            for (int i = 0; i < N; i++)
            {
                // Writing through res[i] works because array elements of a struct type are
                // variables, so the fields are set in place.
                res[i].X = p.X + dx * i;
                res[i].Y = p.Y + dy * i;
            }
            return res;
        }

        public static double Distance(Point p, Point q)
        {
            return Math.Sqrt(Math.Pow(p.X - q.X, 2) + Math.Pow(p.Y - q.Y, 2));
        }
        public static double FloatPointDistance(FloatPoint d, FloatPoint b)
        {
            // Euclidean distance, computed from the two coordinate fields of each point.
            return Math.Sqrt(Math.Pow(d.Ha9mmemU8Qd - b.Ha9mmemU8Qd, 2) + Math.Pow(d.fdCmmisCrIF - b.fdCmmisCrIF, 2));
        }
        public static double ShortPointDistance(ShortPoint p, ShortPoint q)
        {
            return Math.Sqrt(Math.Pow(p.N4smm0c0jdq - q.N4smm0c0jdq, 2) + Math.Pow(p.p8fmmVCqw6M - q.p8fmmVCqw6M, 2));
        }
        public static double GridDistance(int x1, int y1, int x2, int y2)
        {
            return Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
        }

        public static FloatPoint FloatMidpoint(FloatPoint p1, FloatPoint p2)
        {
            return new FloatPoint
            {
                Ha9mmemU8Qd = (p1.Ha9mmemU8Qd + p2.Ha9mmemU8Qd) / 2f,
                fdCmmisCrIF = (p1.fdCmmisCrIF + p2.fdCmmisCrIF) / 2f
            };

        }

        public static ShortPoint ShortMidpoint(ShortPoint p1, ShortPoint p2)
        {
            return new ShortPoint
            {
                N4smm0c0jdq = ((short)((p1.N4smm0c0jdq + p2.N4smm0c0jdq) / 2)),
                p8fmmVCqw6M = ((short)((p1.p8fmmVCqw6M + p2.p8fmmVCqw6M) / 2))
            };
        }

        public static double CrossProduct(Vector2D p, Vector2D q)
        {
            // The sign shows which side of p the vector q lies on; (1,0) with (0,1) gives 1, and
            // (1,0) with (0,-1) gives -1.
            return p.X * q.Y - p.Y * q.X;
        }

        public static double[] ComputeLineOffsets(Vector2D[] lines, Point[] points)
        {
            // The gate direction comes from points[0] and points[N-1], so points needs at least as
            // many entries as lines.
            int N = lines.Length; // all arrays must be the same size!

            double[] res = new double[N];

            // calculate unit vector of the gate
            var line = ComputeDirection(points[0], points[N - 1]);

            // calculate the CrossProductZ of each N unit vectors of the belt and the unit vector of the gate
            for (int i = 0; i < N; i++)
            {
                // Each entry is the cross product of the gate's unit direction with one line
                // vector. Its sign shows the side the vector points to, and for unit vectors its
                // magnitude is the sine of the angle between them.
                res[i] = CrossProduct(line, lines[i]);
            }

            return res;
        }

        /// <summary>
        /// Calculates a unit vector from p to q
        /// </summary>
        public static Vector2D ComputeDirection(Point p, Point q)
        {
            // Dividing by the length gives a unit vector; (0,0) to (3,4) yields (0.6, 0.8).
            var norm = Distance(p, q);
            return new Vector2D
            {
                X = (q.X - p.X) / norm,
                Y = (q.Y - p.Y) / norm
            };
        }

        /// <summary>
        /// Generated N points between p and q, but located [distance] pixels outwards 
        /// </summary>
        public static Point[] OffsetSegmentPoints(Point p, Point q, int N, double distance)
        {
            var norm = Distance(p, q);
            // Despite the names, dy is the X offset and dx the Y offset; together they are the
            // segment direction turned a quarter turn and scaled to distance. For p=(0,0),
            // q=(10,0) and distance 2 they are 0 and 2, so both ends move to y=2.
            var dy = (p.Y - q.Y) * distance / norm;
            var dx = (q.X - p.X) * distance / norm;
            var gatePoint1 = new Point(p.X + dy, p.Y + dx);
            var gatePoint2 = new Point(q.X + dy, q.Y + dx);
            // The shifted end points are then spaced evenly, exactly as the unshifted segment
            // would be.
            return InterpolatePoints(gatePoint1, gatePoint2, N);
        }

        /// <summary>
        /// Convert a value from degrees to rads
        /// </summary>
        public static double DegreesToRadians(double val)
        {
            return val * Math.PI / 180;
        }

        /// <summary>
        /// Convert a value from rads to degrees
        /// </summary>
        public static double RadiansToDegrees(double val)
        {
            return val / Math.PI * 180;
        }

        public static bool IsMostlyHorizontal(Point gateP1, Point movementP2, int windowWidth, int windowHeight)
        {
            // Coordinate differences are scaled by the window dimensions before they are compared,
            // so each axis is weighed in pixels. Differences of 0.1 and 0.1 in a 640 by 480 window
            // give 64 against 48, which counts as horizontal, and equal products return false.
            var gateP1_x = Math.Abs(gateP1.X - movementP2.X) * windowWidth;
            var gateP1_y = Math.Abs(gateP1.Y - movementP2.Y) * windowHeight;
            if (gateP1_x > gateP1_y)
            {
                return true;
            }

            return false;
        }

    }

    /// <summary>
    /// A mutable pair of double components. Because it is a class, all holders of a reference share
    /// one instance and see any change to X or Y.
    /// </summary>
    public class Vector2D
    {
        /// <summary>
        /// X component of the vector
        /// </summary>
        public double X;

        /// <summary>
        /// Y component of the vector
        /// </summary>
        public double Y;
    }
}
