/*
 * Splits a grayscale frame into a 6 by 4 grid of blocks, records gradient statistics for each
 * block, and compares a current grid with a reference grid to judge whether the view has changed
 * or been covered. BuildBlocks produces the 24 RegionStats for one frame. MeasureEdgeAgreement,
 * DetectOcclusion and DetectChange then pair the current and reference blocks by index, so both
 * grids must share the row-major layout, with index row * 6 + column.
 */
namespace ImageTampering.Detection
{
    using System;
    using Tampering.Common;
    
    internal static class BlockAnalyzer
    {
        /// <summary>
        /// Pixels and both masks are indexed y * width + x. markedMask.Length sets how many pixels
        /// are averaged, so all three arrays must be at least that long. averageBrightness stays 0
        /// when no pixel is valid.
        /// </summary>
        public static RegionStats[] BuildBlocks(byte[] pixels, bool[] markedMask, bool[] validMask, int width, int height, out float averageBrightness)
        {
            RegionStats[] blocks = new RegionStats[24];
            int index = 0;
            int validCount = 0;
            int blockWidth = width / 6;
            // The grid spans the full width and about the middle 80% of the height. For a 640 by
            // 480 frame, blockWidth is 106, blockHeight is 96 and topMargin is 47, because the
            // float product falls just under 48, so the blocks cover rows 47 to 430.
            int blockHeight = (int)(height * 0.8f / 4f);
            averageBrightness = 0f;
            int topMargin = (int)(height * 0.19999999f / 2.0);
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 6; column++)
                {
                    blocks[index] = AnalyzeBlock(markedMask, pixels, width, column, row, blockWidth, blockHeight, topMargin, validMask);
                    index++;
                }
            }

            for (int i = 0; i < markedMask.Length; i++)
            {
                if (validMask[i])
                {
                    averageBrightness += (float) pixels[i];
                    validCount++;
                }
            }

            if (validCount > 0)
            {
                averageBrightness /= (float) validCount;
            }

            return blocks;
        }

        /// <summary>
        /// Returns the fraction of the 24 block pairs whose Bins entries mostly agree, from 0 to 1.
        /// Only nonzero entries of the current block are compared, and a block counts when it has
        /// more than four of them and over half match. For example, 10 nonzero entries with 6
        /// matches gives 0.6, so the block counts, and 18 counting blocks give 0.75.
        /// </summary>
        public static float MeasureEdgeAgreement(RegionStats[] current, RegionStats[] reference)
        {
            float agreement = 0f;
            for (int block = 0; block < 24; block++)
            {
                int[] currentBins = current[block].Bins();
                int[] referenceBins = reference[block].Bins();
                int matching = 0;
                int nonZero = 0;
                for (int i = 0; i < currentBins.Length; i++)
                {
                    if (currentBins[i] != 0)
                    {
                        nonZero++;
                        int difference = Math.Abs(currentBins[i] - referenceBins[i]);
                        // Values within 1 of each other match. A difference of exactly 7 also
                        // matches, which for values from 1 to 8 pairs the two ends of the range.
                        if (difference <= 1 || difference == 7)
                        {
                            matching++;
                        }
                    }
                }

                if (nonZero > 4 && (float) matching / (float) nonZero > 0.5)
                {
                    agreement += 1f;
                }
            }

            agreement /= 24f;
            return agreement;
        }

        public static bool DetectOcclusion(RegionStats[] current, RegionStats[] reference, TamperingSensitivity sensitivity, bool checkPositive, float scale = 1f)
        {
            return ComputeDropRatio(current, reference, sensitivity, scale, checkPositive, "occ") >= 0.5f;
        }

        /// <summary>
        /// Uses the same test as DetectOcclusion, with a lower bar of 0.4.
        /// </summary>
        public static bool DetectChange(RegionStats[] current, RegionStats[] reference, TamperingSensitivity sensitivity, bool checkPositive, float scale = 1f)
        {
            return ComputeDropRatio(current, reference, sensitivity, scale, checkPositive, "now") >= 0.4f;
        }

        /// <summary>
        /// Compares each pixel with its right, lower, lower-right and lower-left neighbours, so x
        /// stays one pixel inside the block's side edges. Cells whose pixel, right neighbour or
        /// lower neighbour is invalid are still counted and checked against markedMask, but they
        /// get no gradient and keep direction 0.
        /// </summary>
        private static RegionStats AnalyzeBlock(bool[] markedMask, byte[] pixels, int stride, int column, int row, int blockWidth, int blockHeight, int topMargin, bool[] validMask)
        {
            float maxGradient = 0f;
            int maxGradientIndex = -1;
            int cellCount = 0;
            int markedCount = 0;
            int edgeCount = 0;
            // Index of the block's first pixel. For example, row 1 and column 2, with stride 640,
            // blockHeight 96, topMargin 47 and blockWidth 106, gives 640 * 143 + 212 = 91732.
            int origin = stride * (row * blockHeight + topMargin) + blockWidth * column;
            int[] directions = new int[(blockWidth - 2) * (blockHeight - 2)];
            for (int y = 1; y < blockHeight - 2; y++)
            {
                int rowStart = y * stride + origin;
                for (int x = 1; x < blockWidth - 1; x++)
                {
                    int index = rowStart + x;
                    int direction = 0;
                    if (validMask[index] && validMask[index + 1] && validMask[index + stride])
                    {
                        // Only strengths above 1 count, so maxGradientIndex stays -1 for a flat
                        // block.
                        float gradient = Math.Max(Math.Abs(pixels[index] - pixels[index + 1]), Math.Abs(pixels[index] - pixels[index + stride]));
                        if (gradient > 1f)
                        {
                            edgeCount++;
                            if (gradient > maxGradient)
                            {
                                maxGradient = gradient;
                                maxGradientIndex = index;
                            }
                        }

                        // Picks a code from 1 to 8 for the neighbour with the largest difference
                        // above 1, with brighter and darker neighbours getting separate codes. A
                        // later neighbour wins only when it is strictly larger. For example, right
                        // +5 gives 3, then lower -8 replaces it with 1, and a lower-right +6 does
                        // not.
                        float strongest = 0f;
                        float delta = (float) pixels[index + 1] - (float) pixels[index];
                        if (delta > 1f)
                        {
                            direction = 3;
                            strongest = delta;
                        }

                        if (delta < -1f)
                        {
                            direction = 7;
                            strongest = -delta;
                        }

                        delta = (float) pixels[index + stride] - (float) pixels[index];
                        if (delta > 1f && delta > strongest)
                        {
                            direction = 5;
                            strongest = delta;
                        }

                        if (delta < -1f && -delta > strongest)
                        {
                            direction = 1;
                            strongest = -delta;
                        }

                        delta = (float) pixels[index + stride + 1] - (float) pixels[index];
                        if (delta > 1f && delta > strongest)
                        {
                            direction = 4;
                            strongest = delta;
                        }

                        if (delta < -1f && -delta > strongest)
                        {
                            direction = 8;
                            strongest = -delta;
                        }

                        delta = (float) pixels[index + stride - 1] - (float) pixels[index];
                        if (delta > 1f && delta > strongest)
                        {
                            direction = 6;
                            strongest = delta;
                        }

                        if (delta < -1f && -delta > strongest)
                        {
                            direction = 2;
                            strongest = -delta;
                        }

                        directions[cellCount] = direction;
                    }

                    cellCount++;
                    if (markedMask[index])
                    {
                        markedCount++;
                    }
                }
            }

            return new RegionStats(maxGradient, markedCount, cellCount, directions, maxGradientIndex);
        }

        /// <summary>
        /// A block drops when its current Mean() is below 0.5 * factor * scale times its positive
        /// reference Mean(), and, when checkPositive is set, its PositiveRatio() is under 0.4. At
        /// Medium with scale 1, a reference mean of 10 sets the bar at 5, so 4.9 drops. Ten drops
        /// among 20 blocks with a positive reference mean give 0.5.
        /// </summary>
        private static float ComputeDropRatio(RegionStats[] current, RegionStats[] reference, TamperingSensitivity sensitivity, float scale, bool checkPositive, string mode)
        {
            int droppedCount = 0;
            int referenceCount = 0;
            double factor = GetSensitivityFactor(sensitivity);
            float ratio;
            for (int block = 0; block < 24; block++)
            {
                bool isDropped = current[block].Mean() < 0.5 * factor * (double) scale * (double) reference[block].Mean() && reference[block].Mean() > 0f;
                bool passesPositive = !checkPositive || current[block].PositiveRatio() < 0.4f;
                bool hasReference = reference[block].Mean() > 0f;
                if (isDropped & passesPositive & hasReference)
                {
                    droppedCount++;
                }

                if (hasReference)
                {
                    referenceCount++;
                }
            }

            ratio = 0f;
            // The count is compared with 4.32, so at least five blocks need a positive reference
            // mean. With fewer, the ratio stays 0 and neither detector fires.
            if (referenceCount >= 4.32f)
            {
                ratio = (float) droppedCount / (float) referenceCount;
            }

            return ratio;
        }

        /// <summary>
        /// A higher sensitivity gives a larger factor, which raises the drop threshold so smaller
        /// drops count. Values other than these five throw ArgumentException.
        /// </summary>
        public static double GetSensitivityFactor(TamperingSensitivity sensitivity)
        {
            switch (sensitivity)
            {
                case TamperingSensitivity.Minimum:
                    return 0.7;
                case TamperingSensitivity.Low:
                    return 0.85;
                case TamperingSensitivity.Medium:
                    return 1.0;
                case TamperingSensitivity.High:
                    return 1.15;
                case TamperingSensitivity.Maximum:
                    return 1.3;
                default:
                    throw new ArgumentException("Unknown  tampering detector sensitivity value " + sensitivity);
            }
        }
    }
}
