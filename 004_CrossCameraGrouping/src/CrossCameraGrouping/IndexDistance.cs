/*
 * Computes the distances used to compare object signatures. EuclideanDistance works on raw
 * embedding vectors. ColorListDistance works on lists of RGB colors. ColorDistance converts single
 * colors to HSV before measuring. ShadedColorDistance converts both colors to HSL, optionally dims
 * either side, and returns GroupingUtilities' HslDistance. The methods share no state, and each
 * expects its two inputs to be comparable element by element.
 */
using System;
using System.Collections.Generic;
using Gardalor.Analysis;

namespace CrossCameraGrouping
{
    internal static class IndexDistance
    {
        /// <summary>
        /// Euclidian distance between embeddings.
        /// </summary>
        public static float EuclideanDistance(float[] r1, float[] r2)
        {
            float num = 0.0f;
            // Walks the length of r1, so r2 must be at least as long; e.g. (0,0) and (3,4) give
            // sqrt(9 + 16) = 5.
            for (int index = 0; index < r1.Length; ++index)
            {
                num += (r1[index] - r2[index]) * (r1[index] - r2[index]);
            }
            return (float)Math.Sqrt(num);
        }

        public static float ColorListDistance(IReadOnlyList<ObjectColor> first, IReadOnlyList<ObjectColor> second)
        {
            // Flattens both lists into R,G,B triples in list order, so colors are matched by
            // position and the loop below runs over the first list's length.
            float[] firstValues = ToRgbArray(first);
            float[] secondValues = ToRgbArray(second);

            double sum = 0.0f;
            for (int index = 0; index < firstValues.Length; ++index)
            {
                sum += (firstValues[index] - secondValues[index]) * (firstValues[index] - secondValues[index]);
            }

            sum = Math.Sqrt(sum);

            return (float)sum;
        }

        public static float ColorDistance(ObjectColor first, ObjectColor second)
        {
            // Both colors go through RGB-to-HSV conversion first, so the distance is measured in
            // the units that conversion returns rather than in RGB.
            float[] firstValues = ToHsvArray(first);
            float[] secondValues = ToHsvArray(second);

            double sum = 0.0f;
            for (int index = 0; index < firstValues.Length; ++index)
            {
                sum += (firstValues[index] - secondValues[index]) * (firstValues[index] - secondValues[index]);
            }
            sum = Math.Sqrt(sum);
            return (float)sum;
        }

        public static float ShadedColorDistance(ObjectColor first, bool firstMask, ObjectColor second, bool secondMask)
        {
            // A negative blue component on either side short-circuits to distance 0, which
            // PersonIndex.Compare counts as below both of its limits.
            if (first.B < 0 || second.B < 0)
            {
                return 0f;
            }
            // Components are taken as 0..1 and scaled to bytes by truncation, e.g. 0.5 gives 127.5
            // and then 127.
            GroupingUtilities.ColorConversion.RgbToHsl((byte)(first.R * 255f), (byte)(first.G * 255f), (byte)(first.B * 255f), out double h1, out var s1, out var l1);
            GroupingUtilities.ColorConversion.RgbToHsl((byte)(second.R * 255f), (byte)(second.G * 255f), (byte)(second.B * 255f), out var h2, out var s2, out var l2);
            // A set mask flag dims that side before comparing: lightness is scaled by 0.7 and
            // saturation by 0.8, e.g. a lightness of 0.5 becomes 0.35.
            if (firstMask)
            {
                l1 *= 0.7;
                s1 *= 0.8;
            }
            if (secondMask)
            {
                l2 *= 0.7;
                s2 *= 0.8;
            }
            return (float)GroupingUtilities.ColorConversion.HslDistance(h1, s1, l1, h2, s2, l2);
        }

        private static float[] ToRgbArray(IReadOnlyList<ObjectColor> colors)
        {
            var values = new float[colors.Count * 3];
            for (var index = 0; index < colors.Count; ++index)
            {
                var offset = index * 3;
                values[offset] = colors[index].R;
                values[offset + 1] = colors[index].G;
                values[offset + 2] = colors[index].B;
            }
            return values;
        }

        private static float[] ToHsvArray(ObjectColor color)
        {
            float[] hsv = new float[3];
            GroupingUtilities.ColorConversion.RgbToHsv(color.R * byte.MaxValue, color.G * byte.MaxValue, color.B * byte.MaxValue, out double h, out double s, out double v);
            hsv[0] = (float)h;
            hsv[1] = (float)s;
            hsv[2] = (float)v;
            return hsv;
        }
    }
}
