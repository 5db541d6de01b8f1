/*
 * Precomputes CIE Lab values for a 128×128×128 RGB grid sampled at every second channel level,
 * then serves per-pixel Lab lookups from that grid. BuildTable must run before either lookup,
 * because both read the static table, which is null until it is built. LookupExact truncates each
 * channel down to the grid point below it. LookupInterpolated returns a single grid entry when
 * every channel is within 0.1 of a grid point, and otherwise averages the neighbouring cells.
 */
using System;

namespace ColorTools
{
    public static class ColorLookupTable
    {
        static float[] table;
        static int planeSize;
        static double step;

        public static void BuildTable()
        {
            // 16384 is 128 × 128, the number of entries in one red plane; each entry holds three
            // floats.
            planeSize = 16384;
            // Grid index i holds the colour at channel value 2·i, so the grid tops out at 254 and
            // never samples 255.
            step = 2.0;
            table = new float[128 * 128 * 128 * 3];
            int c = 0;
            for (int i = 0; i < 128; i++)
            {
                for (int j = 0; j < 128; j++)
                {
                    for (int k = 0; k < 128; k++)
                    {
                        ColorMath.RgbToLab(i * step, j * step, k * step, out double l, out double a, out double b);

                        // For example, i=1, j=2, k=3 gives (16384 + 256 + 3) × 3 = 49929, where L,
                        // a and b are stored in that order.
                        c = (i * planeSize + j * 128 + k) * 3;

                        table[c] = (float)l;
                        table[c + 1] = (float)a;
                        table[c + 2] = (float)b;
                    }
                }
            }
        }

        public static void LookupExact(byte red, byte green, byte blue, out double l, out double a, out double b)
        {
            // Integer truncation maps red 3 (scaled 1.5) to cell 1, which is value 2, and red 255
            // (scaled 127.5) to cell 127.
            int i = ((int)(red / step) * planeSize + (int)(green / step) * 128 + (int)(blue / step)) * 3;

            l = table[i];
            a = table[i + 1];
            b = table[i + 2];
        }

        public static void LookupInterpolated(byte red, byte green, byte blue, out double l, out double a, out double b)
        {
            double scaledRed = red / step;
            double scaledGreen = green / step;
            double scaledBlue = blue / step;

            double roundedRed = Math.Round(scaledRed);
            double roundedGreen = Math.Round(scaledGreen);
            double roundedBlue = Math.Round(scaledBlue);

            double deltaRed = roundedRed - scaledRed;
            double deltaGreen = roundedGreen - scaledGreen;
            double deltaBlue = roundedBlue - scaledBlue;

            // With a step of 2, each scaled value is either whole or ends in .5, so every delta is
            // 0 or ±0.5. This branch is therefore taken only when all three channels are even.
            if (deltaRed >= -0.1 && deltaRed <= 0.1 && deltaGreen >= -0.1 && deltaGreen <= 0.1 && deltaBlue >= -0.1 && deltaBlue <= 0.1)
            {
                int index = (((byte)(roundedRed)) * planeSize + ((byte)(roundedGreen)) * 128 + ((byte)(roundedBlue))) * 3;

                l = table[index];
                a = table[index + 1];
                b = table[index + 2];
                return;
            }

            byte baseRed = (byte)Math.Floor(scaledRed);
            byte baseGreen = (byte)Math.Floor(scaledGreen);
            byte baseBlue = (byte)Math.Floor(scaledBlue);

            double sumL = 0;
            double sumA = 0;
            double sumB = 0;

            // Otherwise the eight surrounding grid cells are averaged equally, with a channel
            // already on a grid point held at that level and indices clamped to 127 at the top edge.
            for (int i = baseRed; i <= baseRed + 1; i++)
            {
                for (int j = baseGreen; j <= baseGreen + 1; j++)
                {
                    for (int k = baseBlue; k <= baseBlue + 1; k++)
                    {
                        // Example: red 255 gives baseRed 127, and the second pass has i = 128,
                        // which is clamped to 127, so that level is counted twice.
                        int c = (Math.Min(scaledRed == baseRed ? baseRed : i, 127) * planeSize + Math.Min(scaledGreen == baseGreen ? baseGreen : j, 127) * 128 + Math.Min(scaledBlue == baseBlue ? baseBlue : k, 127)) * 3;
                        sumL = sumL + table[c];
                        sumA = sumA + table[c + 1];
                        sumB = sumB + table[c + 2];
                    }
                }
            }

            // Eight samples are always summed, duplicates included, so dividing by 8 gives their
            // plain mean.
            l = sumL / 8;
            a = sumA / 8;
            b = sumB / 8;
        }
    }
}
