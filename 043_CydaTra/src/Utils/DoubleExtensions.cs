/*
 * Treats two doubles as equal when they differ by less than a thousandth of the first.
 */
using System;

namespace CydaTra.Utils
{
    public static class DoubleExtensions
    {
        public static bool IsEqual(this Double first, Double second)
        {
            return first == second || Math.Abs(first - second) < Math.Abs(first/1000);
        }
    }
}
