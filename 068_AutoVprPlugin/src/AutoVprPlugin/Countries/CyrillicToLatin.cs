/*
 * Replaces uppercase Cyrillic letters that look like Latin ones with those Latin letters and keeps
 * every other character, so "АВ123" becomes "AB123".
 */
using System.Collections.Generic;

namespace AutoVprPlugin.Countries
{
    internal static class CyrillicToLatin
    {
        public static string Transliterate(string text)
        {
            string s = "";
            foreach (char c in text)
            {
                // Lowercase Cyrillic and unmapped characters are copied unchanged.
                if (!_DICT.ContainsKey(c))
                {
                    s += c.ToString();
                    continue;
                }
                s += _DICT[c].ToString();
            }
            return s;
        }
        /// <summary>
        /// Only 13 capitals are mapped; note that 'Н' becomes 'H' and 'У' becomes 'Y'.
        /// </summary>
        private static readonly Dictionary<char, char> _DICT = new Dictionary<char, char>
        {
            {'А' , 'A'},
            {'В' , 'B'},
            {'Е' , 'E'},
            {'К' , 'K'},
            {'М' , 'M'},
            {'Н' , 'H'},
            {'О' , 'O'},
            {'Р' , 'P'},
            {'С' , 'C'},
            {'Т' , 'T'},
            {'У' , 'Y'},
            {'Х' , 'X'},
            {'І' , 'I'}
        };
    }
}
