/*
 * Turns quality and sensitivity settings into numbers: a target size per quality level, a picture
 * size scaled to cover that target, a size test for relative rectangles, and a sensitivity
 * fraction between 0 and 1.
 */
using System;
using System.Windows;
using System.Drawing;
using Size = System.Drawing.Size;

namespace Analysis.Base
{
    public static class SettingsUtils
    {
        /// <summary>
        /// Only Low, Medium and High have sizes; Original and any other value throw, which is why
        /// GetPictureSize checks for Original first.
        /// </summary>
        public static Size GetCoercedSize(SceneQuality scene)
        {
            switch (scene)
            {
                case SceneQuality.Low:      return new Size(320,  240 );
                case SceneQuality.Medium:   return new Size(720,  400 );
                case SceneQuality.High:     return new Size(1920, 1080);
                default: throw new ArgumentException("Unsupported value " + scene.ToString());
            }
        }

        public static Size GetPictureSize(int width, int height, SceneQuality scene)
        {
            if (scene != SceneQuality.Original)
            {
                var coeefSize = GetCoercedSize(scene);
                // The smaller ratio puts one side exactly on the target and the other at or above
                // it, keeping the aspect ratio: 1280x720 at Medium gives ratios 1.78 and 1.8, so
                // the result is 720x405.
                var ratio = Math.Min((double)width / coeefSize.Width, (double)height / coeefSize.Height);
                width = (int)Math.Round(width / ratio);
                height = (int)Math.Round(height / ratio);        
            }
            return new Size(width, height);
        }

        public static bool RectInRange(Rect relRect, double min, double max)
        {
            // This is the side of a square with the same area, so 0.04 by 0.25 gives 0.1; both
            // bounds are inclusive.
            var relSquareSide = Math.Sqrt(relRect.Width * relRect.Height);
            return (min <= relSquareSide && relSquareSide <= max);
        }

        public static float SensitivityValue(DetectionSensitivity s)
        {
            switch (s)
            {
                case DetectionSensitivity.Minimum : return 0.0f;
                case DetectionSensitivity.Low     : return 0.2f;
                case DetectionSensitivity.Medium  : return 0.5f;
                case DetectionSensitivity.High    : return 0.8f;
                case DetectionSensitivity.Maximum : return 1.0f;
                default: throw new ArgumentException("Unsupported value " + s.ToString());
            }
        }
    }
}
