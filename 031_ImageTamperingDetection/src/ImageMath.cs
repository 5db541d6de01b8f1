/*
 * Static helpers used by the detection code for flag tests, element-wise byte differences, boolean
 * mask ratios and small histogram searches.
 */
using System;
using System.Linq;
using Capture;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal static class ImageMath
    {
        public static bool IsFlagSet(TamperingType tt, TamperingType f)
        {
            // True when the two values share any bit, so IsFlagSet(x, All) holds when x has any
            // flag that All contains.
            return (tt & f) != TamperingType.None;
        }

        public static byte[] AbsoluteDifference(byte[] a, byte[] b, int size)
        {
            byte[] dif = new byte[size];

            for (int i = 0; i < size; i++)
            {
                // The subtraction runs in int before Abs, so 10 - 200 gives 190 rather than
                // wrapping.
                dif[i] = (byte)Math.Abs(a[i] - b[i]);
            }

            return dif;
        }

        public static int[] Difference(byte[] a, byte[] b, int size)
        {
            int[] dif = new int[size];

            for (int i = 0; i < size; i++)
            {
                // Signed result in the range -255 to 255.
                dif[i] = a[i] - b[i];
            }

            return dif;
        }

        public static float GetRatioOfTrue(bool[] mask)
        {
            // Float division, so an empty mask gives NaN.
            return (float)mask.Count(flag => flag) / mask.Length;
        }

        public static int[] BuildHistogram(byte[] data, string tag, int buckets, int size)
        {
            int[] hist = new int[buckets];

            for (int i = 0; i < buckets; i++)
            {
                hist[i] = 0;
            }

            for (int i = 0; i < size; i++)
            {
                // Integer scaling maps 0..255 onto 0..buckets-1. With 64 buckets, 128 gives 8064 /
                // 255 = 31, and only 255 reaches bucket 63.
                var idx = data[i] * (buckets - 1) / 255;
                hist[idx]++;
            }

            return hist;
        }

        public static int FindPeakIndex(int[] hist, int a, int b)
        {
            int peak = a;

            // Searches the half-open range [a, b); ties keep the earliest index, and an empty
            // range returns a.
            for (int i = a; i < b; i++)
            {
                if (hist[i] > hist[peak])
                {
                    peak = i;
                }
            }

            return peak;
        }

        public static float SumNeighbors(int[] hist, int peak, int max)
        {
            var v = (float)hist[peak];

            // Adds the peak bucket and its immediate neighbours, dropping a neighbour that would
            // fall outside 0..max-1.
            if (peak > 0)
            {
                v += hist[peak - 1];
            }

            if (peak < max - 1)
            {
                v += hist[peak + 1];
            }

            return v;
        }

        public static bool[] GetBlockMask(FrameData frameData)
        {
            // Returns the frame data's own mask array as is.
            return frameData.Mask;
        }
    }
}
