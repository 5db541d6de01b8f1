/*
 * Warps a bitmap's rectangle into a four-cornered shape and also defines several small value and
 * data types. Both the window-point and int-point warp methods lead into WarpQuadWithQuality. That
 * method locks source and target through PixelBuffer and derives edge slopes and vanishing points
 * with GetSlope and Intersection. Then, for each target pixel inside the quad, it measures the
 * pixel's place between the edges, maps that to source coordinates and blends a block of source
 * samples. ArraySegment wraps a backing array with an offset and length, and returns an array
 * taken from storage once its atomic use count falls to zero. The remaining types carry enum
 * descriptions, a unit-range rectangle with tolerant equality, report result payloads and a
 * Guid-based key.
 */
using System;
using System.Collections.Generic;
using ColorTools;
namespace ColorTools
{
    /// <summary>
    /// All geometry here works on float points, and each line is stored as a point plus a slope,
    /// where an infinite slope means a vertical line.
    /// </summary>
    public static class PerspectiveWarp
    {
        /// <summary>
        /// Each window coordinate is truncated toward zero by the int cast, so (10.9, -0.5) becomes
        /// (10, 0), and the warp then runs at the default quality.
        /// </summary>
        public static System.Drawing.Bitmap WarpFromWindowPoints(System.Drawing.Bitmap source, System.Windows.Point topLeft, System.Windows.Point topRight, System.Windows.Point bottomLeft, System.Windows.Point bottomRight)
        {
            System.Drawing.Point topLeftPoint = new System.Drawing.Point((int)topLeft.X, (int)topLeft.Y);
            System.Drawing.Point topRightPoint = new System.Drawing.Point((int)topRight.X, (int)topRight.Y);
            System.Drawing.Point bottomLeftPoint = new System.Drawing.Point((int)bottomLeft.X, (int)bottomLeft.Y);
            System.Drawing.Point bottomRightPoint = new System.Drawing.Point((int)bottomRight.X, (int)bottomRight.Y);
            return WarpQuad(source, topLeftPoint, topRightPoint, bottomLeftPoint, bottomRightPoint);
        }
        /// <summary>
        /// A quality of 2 gives a 2×2 sample block and a blend step (half) of 1.
        /// </summary>
        public static System.Drawing.Bitmap WarpQuad(System.Drawing.Bitmap source, System.Drawing.Point topLeft, System.Drawing.Point topRight, System.Drawing.Point bottomLeft, System.Drawing.Point bottomRight)
        {
            return WarpQuadWithQuality(source, topLeft, topRight, bottomLeft, bottomRight, 2);
        }
        /// <summary>
        /// Both bitmaps stay locked for the whole pixel loop and are unlocked only after it ends,
        /// so neither may already be locked when this is called.
        /// </summary>
        public static System.Drawing.Bitmap WarpQuadWithQuality(System.Drawing.Bitmap source, System.Drawing.Point topLeft, System.Drawing.Point topRight, System.Drawing.Point bottomLeft, System.Drawing.Point bottomRight, int quality)
        {
            double sourceWidth = source.Width;
            double sourceHeight = source.Height;
            // The corners are listed clockwise (top-left, top-right, bottom-right, bottom-left),
            // and that same order forms the polygon each pixel is tested against.
            System.Drawing.Point[] corners = new System.Drawing.Point[] { topLeft, topRight, bottomRight, bottomLeft };
            // The output size is the largest corner X and the largest corner Y, not the quad's
            // span. For example, corners (10,5), (200,8), (15,150) and (190,160) give a 200×160
            // bitmap, with the area left of and above the quad left unused.
            int targetWidth = int.MinValue;
            int targetHeight = int.MinValue;
            foreach (System.Drawing.Point corner in corners)
            {
                targetWidth = Math.Max(targetWidth, corner.X);
                targetHeight = Math.Max(targetHeight, corner.Y);
            }
            System.Drawing.Bitmap result = new System.Drawing.Bitmap(targetWidth, targetHeight);
            PixelBuffer target = new PixelBuffer(result);
            PixelBuffer sourceBuffer = new PixelBuffer(source);
            target.Lock();
            sourceBuffer.Lock();
            // Every corner is shifted down by the same YOffset, so the slopes between corners are
            // unchanged and no corner sits exactly on an integer pixel row.
            System.Drawing.PointF topLeftF = new System.Drawing.PointF(topLeft.X, topLeft.Y + YOffset());
            System.Drawing.PointF topRightF = new System.Drawing.PointF(topRight.X, topRight.Y + YOffset());
            System.Drawing.PointF bottomRightF = new System.Drawing.PointF(bottomRight.X, bottomRight.Y + YOffset());
            System.Drawing.PointF bottomLeftF = new System.Drawing.PointF(bottomLeft.X, bottomLeft.Y + YOffset());
            // The bottom slope is taken from bottom-right to bottom-left. Only the tangent of the
            // direction is kept, so reversing the direction gives the same value up to rounding.
            float topSlope = GetSlope(topLeftF, topRightF);
            float bottomSlope = GetSlope(bottomRightF, bottomLeftF);
            float leftSlope = GetSlope(topLeftF, bottomLeftF);
            float rightSlope = GetSlope(topRightF, bottomRightF);
            // The horizontal vanishing point is where the top and bottom edge lines meet, and the
            // vertical one is where the left and right edge lines meet. For parallel edges,
            // Intersection returns PointF.Empty.
            System.Drawing.PointF horizontalVanishing = Intersection(new SlopedPoint(topRightF, topSlope), new SlopedPoint(bottomRightF, bottomSlope));
            System.Drawing.PointF verticalVanishing = Intersection(new SlopedPoint(topLeftF, leftSlope), new SlopedPoint(topRightF, rightSlope));
            // A non-positive quality becomes 1, which makes half 0. Both blends then reduce to the
            // single sample at the truncated source position, with no interpolation. Quality 3
            // also gives half 1, and quality 4 gives half 2.
            if (quality <= 0)
            {
                quality = 1;
            }
            int half = (int)(quality / 2d);
            // One scratch block is reused for every pixel, indexed as [sample column, sample row,
            // channel] with channels R, G, B, A. The channels are doubles so blends keep their
            // fractions until the final int cast.
            double[,,] samples = new double[quality, quality, 4];
            for (int row = 0; row < targetHeight; ++row)
            {
                for (int column = 0; column < targetWidth; ++column)
                {
                    System.Drawing.PointF pixel = new System.Drawing.PointF(column, row);
                    // Pixels outside the quad are skipped and keep the new bitmap's initial value.
                    if (!IsOutsidePolygon(pixel, new[] { topLeftF, topRightF, bottomRightF, bottomLeftF }))
                    {
                        // These are the fallbacks when there is no vanishing point. With parallel
                        // top and bottom edges, every pixel's horizontal line uses the top edge's
                        // slope, and the vertical line likewise uses the right edge's slope.
                        float horizontalSlope = topSlope;
                        float verticalSlope = rightSlope;
                        // PointF.Empty is (0,0), so a vanishing point that lands exactly on the
                        // origin is treated the same as having none.
                        if (horizontalVanishing != System.Drawing.PointF.Empty)
                        {
                            horizontalSlope = GetSlope(horizontalVanishing, pixel);
                        }
                        if (verticalVanishing != System.Drawing.PointF.Empty)
                        {
                            verticalSlope = GetSlope(verticalVanishing, pixel);
                        }
                        // The pixel's horizontal line is cut with the left and right edge lines,
                        // and its vertical line with the top and bottom edge lines. When a cut
                        // misses because the lines are parallel, a corner of that edge is used
                        // instead.
                        System.Drawing.PointF leftPoint = Intersection(new SlopedPoint(pixel, horizontalSlope), new SlopedPoint(topLeftF, leftSlope));
                        if (leftPoint == System.Drawing.PointF.Empty)
                        {
                            leftPoint = topLeftF;
                        }
                        System.Drawing.PointF rightPoint = Intersection(new SlopedPoint(pixel, horizontalSlope), new SlopedPoint(bottomRightF, rightSlope));
                        if (rightPoint == System.Drawing.PointF.Empty)
                        {
                            rightPoint = bottomRightF;
                        }
                        System.Drawing.PointF topPoint = Intersection(new SlopedPoint(pixel, verticalSlope), new SlopedPoint(topRightF, topSlope));
                        if (topPoint == System.Drawing.PointF.Empty)
                        {
                            topPoint = topRightF;
                        }
                        System.Drawing.PointF bottomPoint = Intersection(new SlopedPoint(pixel, verticalSlope), new SlopedPoint(bottomLeftF, bottomSlope));
                        if (bottomPoint == System.Drawing.PointF.Empty)
                        {
                            bottomPoint = bottomLeftF;
                        }
                        // The pixel's place along each line is its distance from the left or top
                        // cut divided by the full cut-to-cut length. For example, distanceLeft 25
                        // over horizontalLength 50 with a 100-pixel-wide source gives sourceX 50.
                        double distanceTop = Distance(topPoint, pixel);
                        double distanceLeft = Distance(leftPoint, pixel);
                        double verticalLength = Distance(topPoint, bottomPoint);
                        double horizontalLength = Distance(leftPoint, rightPoint);
                        // Distances have no sign. A pixel farther from the right cut than the
                        // whole span lies beyond the left cut, so its distance is negated. The
                        // same test against the bottom cut sets the sign of the vertical distance.
                        if (horizontalLength < Distance(rightPoint, pixel))
                        {
                            distanceLeft = -distanceLeft;
                        }
                        if (verticalLength < Distance(bottomPoint, pixel))
                        {
                            distanceTop = -distanceTop;
                        }
                        double sourceY = sourceHeight * distanceTop / verticalLength;
                        double sourceX = sourceWidth * distanceLeft / horizontalLength;
                        // The int cast below truncates toward zero, so negative values are first
                        // moved down by one. For example, sourceX -0.3 becomes -1.3, giving column
                        // -1 rather than 0.
                        if (sourceX < 0)
                        {
                            sourceX -= 1;
                        }
                        if (sourceY < 0)
                        {
                            sourceY -= 1;
                        }
                        int sourceColumn = (int)sourceX;
                        int sourceRow = (int)sourceY;
                        // Sampling goes ahead when either the source column or the source row lies
                        // between -1 and the source size inclusive.
                        if ((sourceColumn >= -1 && !(sourceColumn > sourceWidth)) || (sourceRow >= -1 && !(sourceRow > sourceHeight)))
                        {
                            double fractionX = sourceX - sourceColumn;
                            double restX = 1 - fractionX;
                            double fractionY = sourceY - sourceRow;
                            double restY = 1 - fractionY;
                            // This reads a quality×quality block whose top-left is the truncated
                            // source position. Samples outside the source are stored as fully
                            // transparent zeros, and so are samples on column 0 or row 0, because
                            // the test is > 0.
                            for (int sampleColumn = 0; sampleColumn < quality; ++sampleColumn)
                            {
                                for (int sampleRow = 0; sampleRow < quality; ++sampleRow)
                                {
                                    int sampleX = sourceColumn + sampleColumn;
                                    int sampleY = sourceRow + sampleRow;
                                    if (sampleX > 0 && sampleY > 0 && sampleX < sourceWidth && sampleY < sourceHeight)
                                    {
                                        System.Drawing.Color color = sourceBuffer.GetPixel(sampleX, sampleY);
                                        samples[sampleColumn, sampleRow, 0] = color.R;
                                        samples[sampleColumn, sampleRow, 1] = color.G;
                                        samples[sampleColumn, sampleRow, 2] = color.B;
                                        samples[sampleColumn, sampleRow, 3] = color.A;
                                    }
                                    else
                                    {
                                        samples[sampleColumn, sampleRow, 0] = 0;
                                        samples[sampleColumn, sampleRow, 1] = 0;
                                        samples[sampleColumn, sampleRow, 2] = 0;
                                        samples[sampleColumn, sampleRow, 3] = 0;
                                    }
                                }
                            }
                            // Each sample row is blended horizontally between column 0 and column
                            // half by fractionX, and the result is stored back in column 0. When
                            // column half is visible but column 0 is fully transparent, column 1
                            // is copied instead, so the result does not fade toward transparent
                            // black.
                            for (int sampleRow = 0; sampleRow < quality; ++sampleRow)
                            {
                                if (samples[half, sampleRow, 3] != 0 && samples[0, sampleRow, 3] == 0)
                                {
                                    samples[0, sampleRow, 0] = samples[1, sampleRow, 0];
                                    samples[0, sampleRow, 1] = samples[1, sampleRow, 1];
                                    samples[0, sampleRow, 2] = samples[1, sampleRow, 2];
                                    samples[0, sampleRow, 3] = samples[1, sampleRow, 3];
                                }
                                else
                                {
                                    samples[0, sampleRow, 0] = (samples[0, sampleRow, 0] * restX) + (samples[half, sampleRow, 0] * fractionX);
                                    samples[0, sampleRow, 1] = (samples[0, sampleRow, 1] * restX) + (samples[half, sampleRow, 1] * fractionX);
                                    samples[0, sampleRow, 2] = (samples[0, sampleRow, 2] * restX) + (samples[half, sampleRow, 2] * fractionX);
                                    samples[0, sampleRow, 3] = (samples[0, sampleRow, 3] * restX) + (samples[half, sampleRow, 3] * fractionX);
                                }
                            }
                            // Column 0 is then blended vertically between row 0 and row half by
                            // fractionY into samples[0,0]. The same copy applies when row half is
                            // visible but row 0 is transparent.
                            if (samples[0, half, 3] != 0 && samples[0, 0, 3] == 0)
                            {
                                samples[0, 0, 0] = samples[0, half, 0];
                                samples[0, 0, 1] = samples[0, half, 1];
                                samples[0, 0, 2] = samples[0, half, 2];
                                samples[0, 0, 3] = samples[0, half, 3];
                            }
                            else
                            {
                                samples[0, 0, 0] = (samples[0, 0, 0] * restY) + (samples[0, half, 0] * fractionY);
                                samples[0, 0, 1] = (samples[0, 0, 1] * restY) + (samples[0, half, 1] * fractionY);
                                samples[0, 0, 2] = (samples[0, 0, 2] * restY) + (samples[0, half, 2] * fractionY);
                                samples[0, 0, 3] = (samples[0, 0, 3] * restY) + (samples[0, half, 3] * fractionY);
                            }
                            // A fully transparent result writes nothing, so the target pixel keeps
                            // its initial value. The casts truncate each blended channel.
                            if (samples[0, 0, 3] != 0)
                            {
                                target.SetPixel(column, row, System.Drawing.Color.FromArgb((int)samples[0, 0, 3], (int)samples[0, 0, 0], (int)samples[0, 0, 1], (int)samples[0, 0, 2]));
                            }
                        }
                    }
                }
            }
            // The source and target locks are released in the reverse order they were taken, after
            // the last pixel is written.
            sourceBuffer.Unlock();
            target.Unlock();
            return result;
        }
        /// <summary>
        /// Gives raw pointer access to a bitmap's pixels between Lock and Unlock. Every read and
        /// write computes a byte address from the row stride and x with no bounds check, so callers
        /// must keep x and y inside the bitmap.
        /// </summary>
        class PixelBuffer
        {
            private readonly System.Drawing.Bitmap bitmap;
            private int stride;
            private System.Drawing.Imaging.BitmapData bitmapData;
            /// <summary>
            /// scan0 is the first byte of the locked pixels, and current is the pixel last read
            /// through GetPixel or NextPixel.
            /// </summary>
            private unsafe byte* scan0 = null;
            private unsafe Pixel* current = null;
            public unsafe PixelBuffer(System.Drawing.Bitmap bitmap)
            {
                this.bitmap = bitmap;
            }
            /// <summary>
            /// Locks the whole bitmap as 32-bit ARGB for reading and writing. The stride is
            /// computed here and rounded up to a multiple of 4, rather than read from the lock
            /// result. With the 4-byte Pixel it is already a multiple of 4; for example, 201 pixels
            /// give 804 bytes.
            /// </summary>
            public unsafe void Lock()
            {
                System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size);
                stride = bounds.Width * sizeof(Pixel);
                if (stride % 4 != 0)
                {
                    stride = 4 * ((stride / 4) + 1);
                }
                bitmapData = bitmap.LockBits(bounds, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                scan0 = (byte*)bitmapData.Scan0.ToPointer();
            }
            public unsafe System.Drawing.Color GetPixel(int x, int y)
            {
                // The address is scan0 + y·stride + x·4. For example, (3, 2) on a 200-pixel-wide
                // bitmap is byte 2·800 + 12 = 1612.
                current = (Pixel*)(scan0 + (y * stride) + (x * sizeof(Pixel)));
                return System.Drawing.Color.FromArgb((*current).Alpha, (*current).Red, (*current).Green, (*current).Blue);
            }
            /// <summary>
            /// Moves one pixel forward in memory from the one last read, so GetPixel must be called
            /// first. At the end of a row it continues into the next row, because the computed
            /// stride leaves no gap between rows.
            /// </summary>
            public unsafe System.Drawing.Color NextPixel()
            {
                ++current;
                return System.Drawing.Color.FromArgb((*current).Alpha, (*current).Red, (*current).Green, (*current).Blue);
            }
            /// <summary>
            /// Writes all four channels in place. The order of the stores does not matter, since
            /// each goes to its own byte.
            /// </summary>
            public unsafe void SetPixel(int x, int y, System.Drawing.Color color)
            {
                Pixel* pixel = (Pixel*)(scan0 + (y * stride) + (x * sizeof(Pixel)));
                (*pixel).Alpha = color.A;
                (*pixel).Green = color.G;
                (*pixel).Blue = color.B;
                (*pixel).Red = color.R;
            }
            /// <summary>
            /// Clears the pixel pointer, so Lock must be called again before any further pixel
            /// access.
            /// </summary>
            public unsafe void Unlock()
            {
                bitmap.UnlockBits(bitmapData);
                bitmapData = null;
                scan0 = null;
            }
            /// <summary>
            /// The field order Blue, Green, Red, Alpha matches the in-memory byte order of
            /// 32bppArgb on little-endian machines, so one Pixel* reads one whole pixel. ToString
            /// prints the channels in A, R, G, B order.
            /// </summary>
            private struct Pixel
            {
                public byte Blue;
                public byte Green;
                public byte Red;
                public byte Alpha;
                public override string ToString()
                {
                    return "(" + Alpha.ToString() + ", " + Red.ToString() + ", " + Green.ToString() + ", " + Blue.ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Converts the polygon to WPF points and counts the edges for which
        /// GeometryHelper.RotateVector, given the fixed origin and the tested point, returns
        /// non-zero. Edges wrap from the last vertex back to the first. An even count, including
        /// zero, reports the point as outside.
        /// </summary>
        private static bool IsOutsidePolygon(System.Drawing.PointF point, System.Drawing.PointF[] polygon)
        {
            int count = polygon.Length;
            System.Windows.Point target = new System.Windows.Point(point.X, point.Y);
            System.Windows.Point origin = new System.Windows.Point(0, 0);
            System.Windows.Point[] vertices = new System.Windows.Point[count];
            for (int index = 0; index < count; index++)
            {
                vertices[index] = new System.Windows.Point(polygon[index].X, polygon[index].Y);
            }
            int crossings = 0;
            for (int index = 0; index < count; index++)
            {
                System.Windows.Point start = vertices[index];
                System.Windows.Point end = vertices[(index + 1) % count];
                if (GeometryHelper.RotateVector(origin, target, start, end) != 0)
                {
                    crossings += 1;
                }
            }
            return crossings % 2 == 0;
        }
        /// <summary>
        /// Euclidean distance, with the deltas squared in float before the square root is taken in
        /// double.
        /// </summary>
        private static double Distance(System.Drawing.PointF first, System.Drawing.PointF second)
        {
            float deltaX = first.X - second.X;
            float deltaY = first.Y - second.Y;
            return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
        }
        /// <summary>
        /// Points within Tolerance of each other return the first point, and slopes within
        /// Tolerance count as parallel and return PointF.Empty. An infinite slope is the vertical
        /// line x = Point.X, whose y comes from the other line; otherwise both lines are solved as
        /// y = m·x + b. For example, slope 1 through (0,0) and slope -1 through (4,0) give
        /// intercepts 0 and 4, x = (0-4)/(-1-1) = 2 and y = 2.
        /// </summary>
        private static System.Drawing.PointF Intersection(SlopedPoint first, SlopedPoint second)
        {
            if (Math.Abs(first.Point.X - second.Point.X) < Tolerance() && Math.Abs(first.Point.Y - second.Point.Y) < Tolerance())
            {
                return first.Point;
            }
            if (Math.Abs(first.Slope - second.Slope) < Tolerance())
            {
                return System.Drawing.PointF.Empty;
            }
            float x = float.Epsilon;
            float y = float.Epsilon;
            if (float.IsInfinity(first.Slope))
            {
                x = first.Point.X;
                y = second.Point.Y + (second.Slope * (-second.Point.X + first.Point.X));
            }
            if (float.IsInfinity(second.Slope))
            {
                x = second.Point.X;
                y = first.Point.Y + (first.Slope * (-first.Point.X + second.Point.X));
            }
            if (!float.IsInfinity(first.Slope) && !float.IsInfinity(second.Slope))
            {
                float firstIntercept = first.Point.Y - (first.Slope * first.Point.X);
                float secondIntercept = second.Point.Y - (second.Slope * second.Point.X);
                x = (firstIntercept - secondIntercept) / (second.Slope - first.Slope);
                y = (first.Slope * x) + firstIntercept;
            }
            // An intersection at infinity is reported as no intersection.
            if (float.IsInfinity(x) || float.IsInfinity(y))
            {
                return System.Drawing.PointF.Empty;
            }
            return new System.Drawing.PointF(x, y);
        }
        private struct SlopedPoint
        {
            public System.Drawing.PointF Point;
            public float Slope;
            public SlopedPoint(System.Drawing.PointF point, float slope)
            {
                Point = point;
                Slope = slope;
            }
        }
        /// <summary>
        /// A single threshold shared by the point, slope and angle comparisons.
        /// </summary>
        private static float Tolerance()
        {
            return 0.0000001f;
        }
        /// <summary>
        /// The vertical shift added to every corner before the edge geometry is built.
        /// </summary>
        private static float YOffset()
        {
            return 0.1f;
        }
        /// <summary>
        /// The angle is reduced modulo π, keeping its sign, and a result of exactly ±π/2 becomes
        /// ±infinity. Otherwise the slope is tan(angle). For example, (0,0) to (0,5) gives π/2 and
        /// +infinity, while (0,0) to (10,10) gives π/4 and slope 1.
        /// </summary>
        private static float GetSlope(System.Drawing.PointF from, System.Drawing.PointF to)
        {
            double angle = GetAngle(from, to);
            double reduced = angle % (Math.PI);
            if (Math.Abs(reduced - (Math.PI / 2)) < Tolerance())
            {
                return float.PositiveInfinity;
            }
            if (Math.Abs(reduced + (Math.PI / 2)) < Tolerance())
            {
                return float.NegativeInfinity;
            }
            return (float)Math.Tan(angle);
        }
        /// <summary>
        /// Near-horizontal pairs give 0 or π, and near-vertical pairs give ±π/2 by direction, so
        /// the rise-over-run ratio never divides by zero. Otherwise the angle is the atan of that
        /// ratio, moved by π when to.X is negative. That shift leaves the tangent, and so
        /// GetSlope's result, unchanged.
        /// </summary>
        private static double GetAngle(System.Drawing.PointF from, System.Drawing.PointF to)
        {
            if (Math.Abs(to.Y - from.Y) < Tolerance())
            {
                if (from.X > to.X)
                {
                    return Math.PI;
                }
                return 0.0;
            }
            if (Math.Abs(to.X - from.X) < Tolerance())
            {
                if (to.Y < from.Y)
                {
                    return -(Math.PI / 2);
                }
                return (Math.PI / 2);
            }
            double angle = Math.Atan((to.Y - from.Y) / (to.X - from.X));
            if (to.X < 0)
            {
                if (angle > 0)
                {
                    return angle + Math.PI;
                }
                return angle - Math.PI;
            }
            return angle;
        }
    }
    /// <summary>
    /// A view of length items starting at offset in a backing array, which may come from a reusable
    /// storage. A use count returns that array to storage when it drops to zero. Indexing adds
    /// offset but is checked only against the array's bounds, not against length.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class ArraySegment<T> : ILevelController
    {
        protected T[] data;
        protected int offset;
        public int Offset()
        {
            return offset;
        }
        protected int length;
        public int Length()
        {
            return length;
        }
        /// <summary>
        /// Set only by the storage constructor. Otherwise it stays null and ReleaseStorage does
        /// nothing.
        /// </summary>
        protected readonly Gardalor.IReusableStorage<T> storage;
        /// <summary>
        /// Changed only through Interlocked, so holders on different threads can adjust it
        /// atomically.
        /// </summary>
        protected int useCount;
        public T[] Data()
        {
            return data;
        }
        /// <summary>
        /// Returns the backing array's size, which can be larger than Length.
        /// </summary>
        public int Count()
        {
            return data.Length;
        }
        public T GetItem(int index)
        {
            return data[offset + index];
        }
        public void SetItem(int index, T value)
        {
            data[offset + index] = value;
        }
        public ArraySegment(T[] data, int offset, int length)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
            this.offset = offset;
            this.length = length;
        }
        public ArraySegment(T[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
            offset = 0;
            length = data.Length;
        }
        /// <summary>
        /// Takes the array from storage and starts the use count at 1, so a single DecreaseLevel
        /// call brings it to zero and releases the array.
        /// </summary>
        public ArraySegment(Gardalor.IReusableStorage<T> storage, int length)
        {
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }
            this.storage = storage;
            data = storage.AcquireData(length);
            offset = 0;
            this.length = length;
            IncreaseLevel(1);
        }
        /// <summary>
        /// Accepts values from 0 up to the array size inclusive; offset is not taken into account.
        /// </summary>
        public void SetLength(int newLength)
        {
            if (newLength < 0 || newLength > data.Length)
            {
                throw new ArgumentOutOfRangeException("newLength");
            }
            length = newLength;
        }
        public void SetOffset(int newOffset)
        {
            if (newOffset < 0 || newOffset > data.Length)
            {
                throw new ArgumentOutOfRangeException("newOffset");
            }
            offset = newOffset;
        }
        /// <summary>
        /// Add writes at backing index length, not offset + length, and is refused once length
        /// reaches the array size.
        /// </summary>
        public bool CanAdd()
        {
            return length < data.Length;
        }
        public void Add(T item)
        {
            if (!CanAdd())
            {
                throw new Exception("Can't add");
            }
            data[length] = item;
            ++length;
        }
        /// <summary>
        /// Copies the first min(count, length) items from offset into a new array of size count.
        /// For example, length 3 and Take(5) give a 5-slot array holding 3 items, with length 3.
        /// The copy is never tied to storage.
        /// </summary>
        public ArraySegment<T> Take(int count)
        {
            T[] result = new T[count];
            int copyCount = count;
            if (copyCount > length)
            {
                copyCount = length;
            }
            Array.Copy(data, offset, result, 0, copyCount);
            return new ArraySegment<T>(result, 0, copyCount);
        }
        public void IncreaseLevel(int amount)
        {
            System.Threading.Interlocked.Add(ref useCount, amount);
        }
        /// <summary>
        /// Atomically decrements the count by one and releases the array to storage when the count
        /// reaches exactly zero.
        /// </summary>
        public void DecreaseLevel(int amount)
        {
            if (System.Threading.Interlocked.Decrement(ref useCount) == 0)
            {
                ReleaseStorage();
            }
        }
        protected void ReleaseStorage()
        {
            if (storage != null)
            {
                storage.ReleaseData(data);
            }
        }
    }
}
namespace ColorTools
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Finds the enum field whose name matches the value's ToString and returns the text of its
        /// DescriptionAttribute, or the value's name when there is none.
        /// </summary>
        public static string GetDescription(this System.Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            object[] attributes = field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return ((System.ComponentModel.DescriptionAttribute)attributes[0]).Description;
            }
            return value.ToString();
        }
    }
    /// <summary>
    /// An immutable rectangle in unit coordinates, whose equality allows a 0.00001 tolerance on
    /// each field.
    /// </summary>
    public struct NormalizedRect : System.IEquatable<NormalizedRect>
    {
        private static readonly NormalizedRect DefaultRect = new NormalizedRect(0, 0, 1, 1);
        public readonly double X;
        public readonly double Y;
        public readonly double Width;
        public readonly double Height;
        public bool IsDefault()
        {
            return Equals(Default());
        }
        public static NormalizedRect Default()
        {
            return DefaultRect;
        }
        /// <summary>
        /// Each value is passed through ComparableClamp with bounds 0 and 1, then width and height
        /// are cut so the rectangle ends at 1 at most. For example, x 0.7 with width 0.5 keeps x
        /// and gives width 0.3.
        /// </summary>
        public NormalizedRect(double x, double y, double width, double height)
        {
            this.X = ComparableClamp<double>.Clamp(x, 0.0, 1.0);
            this.Y = ComparableClamp<double>.Clamp(y, 0.0, 1.0);
            this.Width = ComparableClamp<double>.Clamp(width, 0.0, 1.0);
            this.Height = ComparableClamp<double>.Clamp(height, 0.0, 1.0);
            if (Width + X > 1)
            {
                Width = 1 - X;
            }
            if (Height + Y > 1)
            {
                Height = 1 - Y;
            }
        }
        public bool Equals(NormalizedRect other)
        {
            return Math.Abs(X - other.X) < 0.00001 && Math.Abs(Y - other.Y) < 0.00001 && Math.Abs(Width - other.Width) < 0.00001 && Math.Abs(Height - other.Height) < 0.00001;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is NormalizedRect && Equals((NormalizedRect)obj);
        }
        /// <summary>
        /// Combines the four exact field hashes with multiply-by-397 and XOR, and unchecked lets
        /// the multiplication wrap.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = X.GetHashCode();
                hash = (hash * 397) ^ Y.GetHashCode();
                hash = (hash * 397) ^ Width.GetHashCode();
                hash = (hash * 397) ^ Height.GetHashCode();
                return hash;
            }
        }
        public static bool operator ==(NormalizedRect left, NormalizedRect right)
        {
            return left.Equals(right);
        }
        public static bool operator !=(NormalizedRect left, NormalizedRect right)
        {
            return !left.Equals(right);
        }
    }
}
namespace Gardalor.ScheduledReports.ReportResults
{
    /// <summary>
    /// Each result type pairs a fixed ReportType with its payload and a summary text.
    /// </summary>
    public class ChartReportResult : IScheduledReportResult
    {
        public ChartReportResult(List<ImageData> charts, string resultSummary)
        {
            // Copies the list, so later changes to the caller's list don't show here; a null list
            // stays null.
            Charts = charts != null ? new List<ImageData>(charts) : null;
            ResultSummary = resultSummary;
        }
        public ScheduledReportType ReportType => ScheduledReportType.Chart;
        public List<ImageData> Charts { get; }
        public string ResultSummary { get; }
    }
    public class CsvReport
    {
        public CsvReport(string cameraName, string csvString)
        {
            CameraName = cameraName;
            CsvString = csvString;
        }
        public string CameraName { get; }
        public string CsvString { get; }
    }
    public class CsvReportResult : IScheduledReportResult
    {
        public CsvReportResult(List<CsvReport> csvReports, string resultSummary)
        {
            // Copies the list; a null list makes the List constructor throw ArgumentNullException.
            CsvReports = new List<CsvReport>(csvReports);
            ResultSummary = resultSummary;
        }
        public ScheduledReportType ReportType => ScheduledReportType.Csv;
        public List<CsvReport> CsvReports { get; }
        public string ResultSummary { get; }
    }
    public class HtmlTableReportResult : IScheduledReportResult
    {
        public HtmlTableReportResult(List<string> htmlFormattedStrings, string resultSummary)
        {
            HtmlFormattedStrings = htmlFormattedStrings != null ? new List<string>(htmlFormattedStrings) : null;
            ResultSummary = resultSummary;
        }
        public ScheduledReportType ReportType => ScheduledReportType.Table;
        public List<string> HtmlFormattedStrings { get; }
        public string ResultSummary { get; }
    }
    public class XlsxReportResult : IScheduledReportResult
    {
        public XlsxReportResult(List<byte[]> booksBytes, string resultSummary)
        {
            // Copies the list, but the byte arrays inside it are shared with the caller.
            XlsxBytes = new List<byte[]>(booksBytes);
            ResultSummary = resultSummary;
        }
        public ScheduledReportType ReportType => ScheduledReportType.Xlsx;
        public List<byte[]> XlsxBytes { get; }
        public string ResultSummary { get; }
    }
}
namespace ColorTools
{
    /// <summary>
    /// Equality holds only against another EntityKey with the same Guid; other IEntityKey types and
    /// null compare unequal. The hash comes from the Guid, so equal keys hash alike.
    /// </summary>
    public class EntityKey : IEntityKey, System.IEquatable<IEntityKey>
    {
        public readonly System.Guid Id;
        public EntityKey(System.Guid id)
        {
            Id = id;
        }
        public bool Equals(IEntityKey other)
        {
            var key = other as EntityKey;
            if (key != null)
            {
                System.Guid id = Id;
                return id.Equals(key.Id);
            }
            return false;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as IEntityKey);
        }
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
