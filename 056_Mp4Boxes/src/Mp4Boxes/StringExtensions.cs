/*
 * Parses a boolean string ignoring case, returning the fallback for null or any other text.
 */
namespace Mp4Boxes
{
    internal static class StringExtensions
    {
        public static bool ToBoolOrDefault(this string a, bool b)
        {
            if (bool.TryParse(a, out var r))
            {
                return r;
            }

            return b;
        }
    }
}
