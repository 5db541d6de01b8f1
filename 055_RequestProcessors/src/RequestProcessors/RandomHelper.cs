using System;
using System.Threading;

namespace RequestProcessors
{
    internal static class RandomHelper
    {
        private static readonly ThreadLocal<Random> random = new ThreadLocal<Random>(() => new Random(Guid.NewGuid().GetHashCode()));

        /// <summary>A number from minimum up to (not including) maximum.</summary>
        public static int GetRandomNumber(int minimum, int maximum) => random.Value.Next(minimum, maximum);
    }
}
