/*
 * Checks whether a byte range begins with a given pattern.
 */
namespace Gardalor.Util
{
    public static class BinaryHelper
    {
        public static bool IsStartWith(byte[] bytes, int offset, int count, byte[] pattern)
        {
            // A range shorter than the pattern cannot match. The caller must keep offset plus
            // pattern length within bytes.
            if (count < pattern.Length)
                return false;

            for (int i = 0; i < pattern.Length; i++)
            {
                var c1 = pattern[i];
                var c2 = bytes[offset + i];
                if (c1 != c2)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
