/*
 * Static, stateless helpers that map SceneQuality to target resolutions, rescale a frame size to
 * one, test a rectangle's size against bounds, and map DetectionSensitivity to a threshold in [0,
 * 1].
 */
using Analysis.Bricks.Interop;
using System;
using System.Buffers;
using System.Drawing;

#nullable enable

namespace Analysis.Bricks.Interop
{
    public static class SceneGeometry
    {
        public static Size GetQualityTargetSize(Analysis.Base.SceneQuality sceneQuality)
        {
            // Original and any other unlisted value throw ArgumentException; GetFittedSize checks
            // for Original first.
            switch (sceneQuality)
            {
                case Analysis.Base.SceneQuality.Low:
                    return new Size(320, 240);
                case Analysis.Base.SceneQuality.Medium:
                    return new Size(720, 400);
                case Analysis.Base.SceneQuality.High:
                    return new Size(1920, 1080);
                default:
                    throw new ArgumentException($"Unsupported value {sceneQuality}");
            }
        }

        public static Size GetFittedSize(int width, int height, Analysis.Base.SceneQuality quality)
        {
            if (quality != Analysis.Base.SceneQuality.Original)
            {
                var qualityResolution = GetQualityTargetSize(quality);
                // The smaller ratio wins, so the result equals the target on one axis and is at
                // least the target on the other, keeping aspect ratio; e.g. 1280x720 at Low:
                // min(4,3)=3 gives 427x240. Smaller inputs scale up: 160x120 at Low gives 320x240.
                var scaleFactor = Math.Min(
                    width / (double)qualityResolution.Width,
                    height / (double)qualityResolution.Height);
                width = (int)Math.Round(width / scaleFactor);
                height = (int)Math.Round(height / scaleFactor);
            }

            return new Size(width, height);
        }

        public static bool IsAreaInRange(System.Windows.Rect rect, double min, double max)
        {
            // Compares the geometric mean of width and height, the side of a square with equal
            // area, inclusively with min and max; e.g. 4x9 gives side 6.
            var side = Math.Sqrt(rect.Width * rect.Height);
            return min <= side && side <= max;
        }

        public static float GetSensitivityThreshold(Analysis.Base.DetectionSensitivity detectionSensitivity)
        {
            switch (detectionSensitivity)
            {
                case Analysis.Base.DetectionSensitivity.Minimum:
                    return 0;
                case Analysis.Base.DetectionSensitivity.Low:
                    return 0.2f;
                case Analysis.Base.DetectionSensitivity.Medium:
                    return 0.5f;
                case Analysis.Base.DetectionSensitivity.High:
                    return 0.8f;
                case Analysis.Base.DetectionSensitivity.Maximum:
                    return 1;
                default:
                    throw new ArgumentException($"Unsupported value {detectionSensitivity}");
            }
        }
    }
}
