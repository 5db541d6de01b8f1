/*
 * Converts CRLF line endings to LF; a lone CR is left unchanged, and a null string throws
 * ArgumentNullException.
 */
using System;

namespace Mp4Boxes
{
    public static class StringExtensions2
    {
        public static string NormalizeLineEndings(this string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }
            return str.Replace("\r\n", "\n");
        }
    }
}
