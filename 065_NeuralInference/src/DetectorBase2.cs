/*
 * Abstract base for the vest scorers. It declares status, disposal and scoring, and supplies a
 * shared helper that crops a frame to the area around a set of skeleton joints. Subclasses pass
 * the skeleton's key joints to CropAroundPoints, then resize and score the crop. A null crop means
 * the frame or joints could not be used.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using ImageHelpers;
using ModelInvokers;

namespace NeuralInference
{
    internal abstract class DetectorBase2 : IDisposable
    {
        public abstract ModelInvokers.StatusCodes Status();

        public abstract void Dispose();

        public abstract float ScoreImage(Gardalor.Common.FrameData cuttedFrame, PoseSkeleton helmet);

        /// <summary>
        /// Returns null in three cases: the frame is null, any joint has confidence below 0.3, or
        /// the padded box is more than six times taller than wide. One low-confidence joint is
        /// enough to reject the whole crop. The landmarks array must be non-empty, because Min and
        /// Max throw on an empty sequence.
        /// </summary>
        protected static Gardalor.Common.FrameData CropAroundPoints(Gardalor.Common.FrameData cut, Joint[] landmarks)
        {
            if (cut == null)
            {
                return null;
            }
            PointF[] points = new PointF[landmarks.Length];
            for (int i = 0; i < landmarks.Length; i++)
            {
                Joint k = landmarks[i];
                if (k.GetConfidence() < 0.3f)
                {
                    return null;
                }

                points[i] = k.GetPosition();
            }

            Rectangle rectangle = GetBoundingRectangle(cut.GetWidth(), cut.GetHeight(), points);
            // The division is done in float, so 20 wide by 130 tall gives 6.5 and is rejected,
            // while 20 by 120 gives exactly 6 and passes.
            if (rectangle.Height / (float)rectangle.Width > 6)
            {
                return null;
            }
            return cut.CropRegion(rectangle);
        }

        /// <summary>
        /// Joint positions are treated as fractions of the frame. The box spanning all points goes
        /// through ScaleAroundCenter with 1.2 on both axes, and each coordinate is then multiplied
        /// by the frame's width or height and truncated to int. For example, a bounds X of 0.375 on
        /// a 640-wide frame gives pixel 240.
        /// </summary>
        private static Rectangle GetBoundingRectangle(int width, int height, PointF[] points)
        {
            float minX = points.Min(point => point.X);
            float maxX = points.Max(point => point.X);

            float minY = points.Min(point => point.Y);
            float maxY = points.Max(point => point.Y);

            Rect bounds = new Rect(minX, minY, maxX - minX, maxY - minY).ScaleAroundCenter(1.2, 1.2);
            int x = (int)(bounds.X * width);
            int y = (int)(bounds.Y * height);
            int rectWidth = (int)(bounds.Width * width);
            int rectHeight = (int)(bounds.Height * height);
            return new Rectangle(x, y, rectWidth, rectHeight);
        }
    }
}
