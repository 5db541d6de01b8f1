/*
 * Finds flickering fire-coloured regions in video frames. Initialize sizes every buffer.
 * DetectFire converts the BGR pixels to Lab, marks pixels inside fixed Lab bounds, and moves the
 * last mask into previousMask. BuildMaskFromDetections scales an external detection mask to the
 * frame and records how much of the frame the detections cover. ApplyTemporalFilter then counts
 * per-pixel on/off changes and keeps pixels that flicker enough and lie in the detection mask.
 * GetBoundingBox stores the box that IsFireSignificant checks, so within a frame these calls must
 * run in that order.
 */
using System;
using System.Windows;
using DetectionModels;
using ImageTools;

namespace FireDetection
{
    internal class ColorDetectionPipeline : IDetectionPipeline
    {
        /// <summary>
        /// Used when detections cover at least 20% of the frame. A pixel needs 13 toggling frames
        /// from zero to reach 1.5 (12 × 0.12 = 1.44, 13 × 0.12 = 1.56).
        /// </summary>
        private static readonly AdaptationParams DefaultParams = new AdaptationParams
        {
            IncreaseStep = 0.12,
            DecreaseStep = 0.08,
            MaxValue = 2.0,
            ActivationThreshold = 1.5
        };

        /// <summary>
        /// Used below 20% coverage, with a faster rise and a lower bar: 7 toggling frames from zero
        /// are enough (6 × 0.16 = 0.96, 7 × 0.16 = 1.12).
        /// </summary>
        private static readonly AdaptationParams LowCoverageParams = new AdaptationParams
        {
            IncreaseStep = 0.16,
            DecreaseStep = 0.08,
            MaxValue = 2.0,
            ActivationThreshold = 1.0
        };

        /// <summary>
        /// Colour masks of the last two frames. ApplyTemporalFilter compares them per pixel to find
        /// pixels that switched state.
        /// </summary>
        private ProbabilityMap previousMask;
        private ProbabilityMap currentMask;

        /// <summary>
        /// Per-pixel flicker score kept across frames, clamped between 0 and MaxValue.
        /// </summary>
        private ProbabilityMap flickerAccumulator;

        /// <summary>
        /// Holds L, a and b interleaved for each pixel in row-major order, three doubles per pixel.
        /// </summary>
        private double[] labBuffer;
        private int width;
        private int height;

        /// <summary>
        /// Last non-empty box found by GetBoundingBox, read later by IsFireSignificant.
        /// </summary>
        private Int32Rect boundingBox;
        /// <summary>
        /// DetectFire overwrites this map every frame and returns this same instance, so its
        /// contents change on the next call.
        /// </summary>
        private ProbabilityMap colorMask;
        /// <summary>
        /// Fraction of the source frame covered by detections. BuildMaskFromDetections sets it and
        /// ApplyTemporalFilter reads it to choose a parameter set.
        /// </summary>
        private double detectionAreaRatio;

        public bool Initialize(int frameWidth, int frameHeight)
        {
            width = frameWidth;
            height = frameHeight;

            labBuffer = new double[height * width * 3];

            flickerAccumulator = new ProbabilityMap(width, height);
            colorMask = new ProbabilityMap(width, height);

            previousMask = new ProbabilityMap(width, height);
            currentMask = new ProbabilityMap(width, height);

            return true;
        }

        /// <summary>
        /// Accepts only a in (-23, 51), with L between a lower and an upper limit that switch from
        /// curves to lines as a grows. For a = 0, L must lie in about (83.4, 98.9); for a = 20, in
        /// (59, 81.7). Within these a ranges the square-root arguments stay positive.
        /// </summary>
        private static bool IsWithinLightnessBounds(double lightness, double labA)
        {
            double upperLine = -0.54 * labA + 92.5;
            double lowerCurve = 34.0 + Math.Sqrt(4200.0 - (labA + 42.0) * (labA + 42.0));
            double upperCurve = 59.5 + Math.Sqrt(1600.0 - (labA + 7.0) * (labA + 7.0));

            if (labA > -23.0 && labA < 51.0)
            {
                if ((labA > 17.9 && lightness > 59.0) || (labA <= 17.9 && labA > -23.0 && lightness > lowerCurve))
                {
                    if ((labA > 5.0 && lightness < upperLine) || (labA <= 5.0 && labA > -23.0 && lightness < upperCurve))
                    { return true; }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Requires b above a line when a &gt; 4 and above a parabola otherwise. For a = 20 that
        /// means b &gt; 10; for a = 0, b &gt; -3.32.
        /// </summary>
        private static bool IsWithinChromaBounds(double labA, double labB)
        {
            double lineBound = 1.1 * labA - 12.0;
            double curveBound = 0.13 * (labA - 6.0) * (labA - 6.0) - 8.0;

            if ((labA > 4.0 && labB > lineBound) || (labA <= 4.0 && labB > curveBound))
            { return true; }
            return false;
        }

        public static bool IsFirePixel(double lightness, double labA, double labB)
        {
            // Third test: L must exceed a line that falls as b rises, for example L > 63.5 when b
            // = 30.
            double lightnessBound = -0.95 * labB + 92.0;
            if (!IsWithinLightnessBounds(lightness, labA) || !IsWithinChromaBounds(labA, labB) || !(lightness > lightnessBound))
            { return false; }
            return true;
        }

        /// <summary>
        /// The loops use the size given to Initialize, so the image must be at least that large.
        /// </summary>
        public unsafe ProbabilityMap DetectFire(RgbImage image)
        {
            int stride = image.Stride;
            double lightness = 0.0, labA = 0.0, labB = 0.0;

            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    // Each pixel takes three bytes in blue, green, red order, and rows are stride
                    // bytes apart.
                    int offset = row * stride + col * 3;
                    byte blue = image.Pixels[offset];
                    byte green = (image.Pixels + offset)[1];
                    // Red is read from byte 2 and passed first, because the converter takes red,
                    // green, blue in that order.
                    ColorSpaceConverter.RgbToLab((double)(image.Pixels + offset)[2], (double)green, (double)blue, ref lightness, ref labA, ref labB);
                    int index = (row * width + col) * 3;
                    labBuffer[index] = lightness;
                    labBuffer[index + 1] = labA;
                    labBuffer[index + 2] = labB;
                }
            }

            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    int index = (row * width + col) * 3;
                    double pixelLightness = labBuffer[index];
                    double pixelA = labBuffer[index + 1];
                    double pixelB = labBuffer[index + 2];
                    bool isFire = IsFirePixel(pixelLightness, pixelA, pixelB);
                    colorMask.Data[col + row * width] = isFire ? 1.0 : 0.0;
                }
            }

            // Moves the last frame's mask into previousMask before storing this frame's, so the
            // temporal filter sees two successive frames.
            if (currentMask != null)
            {
                previousMask = new ProbabilityMap(currentMask);
            }

            currentMask = new ProbabilityMap(colorMask);
            return colorMask;
        }

        /// <summary>
        /// Returns the map unchanged; the other pass-through stages do the same.
        /// </summary>
        public ProbabilityMap PassThroughFilterOne(RgbImage image, ProbabilityMap map)
        {
            return map;
        }

        public ProbabilityMap PassThroughFilterTwo(RgbImage image, ProbabilityMap map)
        {
            return map;
        }

        public ProbabilityMap BuildMaskFromDetections(DetectionFrame frame)
        {
            ProbabilityMap mask = new ProbabilityMap(width, height);
            // A null frame returns the new mask with no pixel marked and leaves detectionAreaRatio
            // unchanged.
            if (frame == null)
            { return mask; }

            // Nearest-neighbour scaling: with a 1280-wide frame and a 640-wide pipeline, scaleX is
            // 2, so column 10 reads mask column 20.
            double scaleX = (double)frame.GetWidth() / width;
            double scaleY = (double)frame.GetHeight() / height;

            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    if (frame.Mask[(int)(row * scaleY), (int)(col * scaleX)] > 0)
                    { mask.Data[col + row * width] = 1.0; }
                }
            }

            double totalArea = 0.0;
            // With no detections, detectionAreaRatio keeps its previous value.
            if (frame.GetDetectionCount() <= 0)
            { return mask; }

            for (int i = 0; i < frame.GetDetectionCount(); i++)
            {
                Detection detection = frame.Detections[i];
                totalArea += detection.GetArea();
            }

            // Summed detection areas divided by the source frame's pixel count.
            detectionAreaRatio = totalArea / (frame.GetWidth() * frame.GetHeight());

            return mask;
        }

        public ProbabilityMap PassThroughFilterThree(FrameContext context, ProbabilityMap map, FrameContext previousContext, ProbabilityMap previousMap)
        {
            return map;
        }

        public ProbabilityMap ApplyTemporalFilter(RgbImage image, ProbabilityMap colorMap, ProbabilityMap firstFiltered, ProbabilityMap secondFiltered, ProbabilityMap thirdFiltered, ProbabilityMap detectionMap)
        {
            // Depends on detectionAreaRatio from the latest BuildMaskFromDetections call.
            AdaptationParams parameters = ((detectionAreaRatio < 0.2) ? LowCoverageParams : DefaultParams);

            if (previousMask != null && currentMask != null)
            {
                for (int i = 0; i < colorMap.Height * colorMap.Width; i++)
                {
                    // A pixel counts as toggled when it goes from below 0.01 to above 0, or back
                    // again.
                    if ((previousMask.Data[i] < 0.01 && currentMask.Data[i] > 0.0) ||
                        (previousMask.Data[i] > 0.0 && currentMask.Data[i] < 0.01))
                    {
                        flickerAccumulator.Data[i] += parameters.IncreaseStep;

                        if (flickerAccumulator.Data[i] > parameters.MaxValue)
                        { flickerAccumulator.Data[i] = parameters.MaxValue; }
                    }
                    else
                    {
                        // Steady pixels drain: from the 2.0 cap, 25 frames at 0.08 bring the score
                        // to 0.
                        flickerAccumulator.Data[i] -= parameters.DecreaseStep;

                        if (flickerAccumulator.Data[i] < 0.0)
                        { flickerAccumulator.Data[i] = 0.0; }
                    }
                }
            }

            ProbabilityMap result = new ProbabilityMap(colorMap.Width, colorMap.Height);
            for (int i = 0; i < colorMap.Height * colorMap.Width; i++)
            {
                // An output pixel needs both enough flicker and a positive detection-mask value.
                if (flickerAccumulator.Data[i] >= parameters.ActivationThreshold && detectionMap.Data[i] > 0.0)
                { result.Data[i] = 1.0; }
            }

            return result;
        }

        public Int32Rect GetBoundingBox(ProbabilityMap map)
        {
            int mapWidth = map.Width;
            int mapHeight = map.Height;
            // Minimums start past the map edge so any hit replaces them. maxX stays -1 when no
            // pixel reaches 0.5.
            int minX = mapWidth;
            int maxX = -1;
            int minY = mapHeight;
            int maxY = -1;

            for (int row = 0; row < mapHeight; row++)
            {
                for (int col = 0; col < mapWidth; col++)
                {
                    if (map.Data[col + row * map.Width] >= 0.5)
                    {
                        if (col <= minX)
                        { minX = col; }

                        if (col >= maxX)
                        { maxX = col; }

                        if (row <= minY)
                        { minY = row; }

                        if (row >= maxY)
                        { maxY = row; }
                    }
                }
            }

            if (maxX >= 0)
            {
                // Extent is inclusive: hits at (3,5) and (7,2) give x 3, y 2, width 5, height 4.
                boundingBox = new Int32Rect(minX, minY, maxX - minX + 1, maxY - minY + 1);
                return boundingBox;
            }
            return default(Int32Rect);
        }

        public bool IsFireSignificant(ProbabilityMap map)
        {
            double firePixels = 0.0;
            for (int i = 0; i < map.Height * map.Width; i++)
            {
                if (!(map.Data[i] < 0.5)) { firePixels += 1.0; }
            }

            // Needs more than 0.01% of pixels at 0.5 or above, and a box wider and taller than 4%
            // of the map. For 640×480 that is at least 31 pixels and a box of at least 26 by 20.
            // The box comes from the latest GetBoundingBox call.
            if (firePixels / (map.Width * map.Height) > 0.0001 && boundingBox.Width > 0.04 * map.Width &&
                boundingBox.Height > 0.04 * map.Height)
            {
                return true;
            }
            return false;
        }
    }
}
