using System;

namespace ColorTools
{
    /// <summary>
    /// String.Contains with a comparison, which .NET Framework lacks.
    /// </summary>
    internal static class StringContainsExtensions
    {
        public static bool Contains(this string source, string value, StringComparison comparison)
        {
            return source.IndexOf(value, comparison) >= 0;
        }
    }
}
