/*
 * Helpers that turn detector settings into numbers and compare regions. The enum lookups map
 * quality and sensitivity levels to fixed sizes, weights and rates, and throw ArgumentException on
 * any value they do not list. The region helpers take rectangles in normalized coordinates and
 * scale them to the pixel size of a given frame or mask.
 */
using System;
using System.Windows;
using AbandonedObject.Common;
using GUISDK;
using Size = System.Drawing.Size;

namespace AbandonedObjectDetection
{
    static class DetectionUtilities
    {
        public static Size GetSceneSize(this SceneQuality sceneQuality)
        {
            switch (sceneQuality)
            {
                // VeryHigh has no size and throws just like an unknown value.
                case SceneQuality.Low: return new Size(256, 180);
                case SceneQuality.Medium: return new Size(320, 240);
                case SceneQuality.High: return new Size(720, 400);
                case SceneQuality.VeryHigh: throw new System.ArgumentException("Unsupported value " + sceneQuality.ToString());
                default: throw new System.ArgumentException("Unsupported value " + sceneQuality.ToString());
            }
        }

        /// <summary>
        /// Compares the side of a square of equal area, sqrt(Width * Height), against inclusive
        /// bounds; a 4 by 9 rect gives 6.
        /// </summary>
        public static bool IsAreaInRange(this Rect rect, double minLW, double maxLW)
        {
            var areaLW = Math.Sqrt(rect.Width * rect.Height);
            return minLW <= areaLW && areaLW <= maxLW;
        }

        public static float GetConfidenceWeight(this DetectionSensitivity sensitvity)
        {
            switch (sensitvity)
            {
                // Weights rise with sensitivity, from 0 at Low to 1 at High.
                case DetectionSensitivity.Low: return 0;
                case DetectionSensitivity.BelowNormal: return 0.2f;
                case DetectionSensitivity.Normal: return 0.5f;
                case DetectionSensitivity.AboveNormal: return 0.8f;
                case DetectionSensitivity.High: return 1.0f;
                default:
                    throw new System.ArgumentException("Unsupported value " + sensitvity.ToString());
            }
        }

        public static float GetUpdateRate(this DetectionSensitivity sensitvity)
        {
            switch (sensitvity)
            {
                case DetectionSensitivity.Low: return 0.01f;
                case DetectionSensitivity.BelowNormal: return 0.02f;
                case DetectionSensitivity.Normal: return 0.05f;
                case DetectionSensitivity.AboveNormal: return 0.1f;
                case DetectionSensitivity.High: return 0.5f;
                default:
                    throw new System.ArgumentException("Unsupported value " + sensitvity.ToString());
            }
        }

        /// <summary>
        /// Tests whether intersection over union exceeds 0.6. Two 10 by 10 rects offset by 2
        /// horizontally share an area of 80 and have a union of 120, and 80 / 120 ≈ 0.67, so this
        /// returns true.
        /// </summary>
        public static bool HasHighOverlap(Rect r1, Rect r2)
        {
            var intersection = Rect.Intersect(r1, r2);
            var intArea = intersection.Width * intersection.Height;
            var unionArea = (r1.Width * r1.Height) + (r2.Height * r2.Width) - intArea;

            return intArea / unionArea > 0.6;
        }

        public static float ScaleAboveThreshold(float changePixelsCount)
        {
            // The negated comparison returns 0 for counts up to 30 and also for NaN. Above 30 the
            // count is scaled, so 45 gives 1.5.
            if (!(changePixelsCount > 30)) return 0;

            return ((float)changePixelsCount / 30f);
        }

        /// <summary>
        /// Scales the object's bounds by the mask's width and height, then sums the mask values
        /// inside them. It reports whether the sum exceeds 1% of the all-255 maximum. A 10 by 10
        /// region needs more than 255 in total, which is one fully set pixel's worth.
        /// </summary>
        public static bool IsRegionBright(
            BrickImage image,
            TrackedObject trackedObject)
        {
            var moovingZoneCount = 0;
            var boundedRect = trackedObject.Bounds();
            var frame = image.GetFrame();
            var maskWidth = frame.GetWidth();
            var maskHeight = frame.GetHeight();

            boundedRect.Scale(maskWidth, maskHeight);

            var maskIndex = (int)boundedRect.Y * maskWidth + (int)boundedRect.X;

            for (var i = 0; i < boundedRect.Height; i++)
            {
                var maskOffset = maskIndex + i * maskWidth;

                for (var j = 0; j < boundedRect.Width; j++)
                {
                    moovingZoneCount += image.GetPixel(maskOffset + j);
                }
            }

            return (double)moovingZoneCount / ((double)255 * boundedRect.Width * boundedRect.Height) > 0.01;
        }

        /// <summary>
        /// Returns true when the zone is null, or when every object-mask pixel in the rounded pixel
        /// rect also lies in the zone. A rect with no object pixels also returns true, since both
        /// counters stay 0. InitPixelMap must run before pixelMap is read.
        /// </summary>
        public static bool IsZoneFullyCovered(
            Rect objRect,
            int frameWidth,
            int frameHeight,
            PixelMask objectMask,
            ZoneBase zone)
        {
            if (zone == null)
            {
                return true;
            }

            var countPixelsInsideZone = false;
            var objectPixelCounter = 0;
            zone.InitPixelMap(frameWidth, frameHeight);

            var absactRect = objRect;
            var int32Rect = new Int32Rect(
                (int)Math.Round(absactRect.X * frameWidth),
                (int)Math.Round(absactRect.Y * frameHeight),
                (int)Math.Round(absactRect.Width * frameWidth),
                (int)Math.Round(absactRect.Height * frameHeight));

            var pixelObjectCount = 0;

            // Here y walks columns and x walks rows, so both offset and pixelMap[x, y] are indexed
            // row first.
            for (var y = int32Rect.X; y < (int32Rect.X + int32Rect.Width); y++)
            {
                for (var x = int32Rect.Y; x < (int32Rect.Y + int32Rect.Height); x++)
                {
                    var offset = (x * frameWidth) + y;

                    if (objectMask.GetValue(offset) > 0)
                    {
                        pixelObjectCount++;

                        if (zone.pixelMap[x, y] > 0)
                        {
                            objectPixelCounter++;
                        }
                    }
                }
            }

            if (objectPixelCounter == pixelObjectCount)
            {
                countPixelsInsideZone = true;
            }

            return countPixelsInsideZone;
        }

        public static Size ScaleSize(
            Size simpleSize,
            double scaleRatio)
        {
            // The factor of 2 is part of the scale: 320 by 240 at ratio 0.25 gives 160 by 120,
            // with fractions truncated.
            var width = (int)(simpleSize.Width * scaleRatio * 2);
            var height = (int)(simpleSize.Height * scaleRatio * 2);

            return new Size(width, height);
        }
    }
}
