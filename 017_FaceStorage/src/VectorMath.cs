/*
 * Computes the Euclidean length of a float vector, summed in double; for example, (3, 4) gives 5,
 * and an empty vector gives 0.
 */
using System;
using System.Collections.Generic;
using ArchiveQueries;

namespace FaceStorage
{
    public static class VectorMath
    {
        public static double ComputeNorm(this IReadOnlyList<float> e)
        {
            double maxFaceWidthSquareSum = 0;
            foreach (float f in e) maxFaceWidthSquareSum += f * f;
            return Math.Sqrt(maxFaceWidthSquareSum);
        }
    }
}
