/*
 * Three independent checks for file names: a strict whitelist of characters, removal of the
 * platform's invalid file-name characters, and a test for whether any of those invalid characters
 * are present.
 */
using System.IO;
using System.Linq;

namespace ColorTools
{
    public static class FileNameHelper
    {
        public static bool ContainsUnsafeCharacters(string name)
        {
            // Any Unicode letter or digit is allowed, plus underscore, hyphen, dot and space;
            // "a/b" returns true and an empty string returns false.
            foreach (char t in name)
            {
                var isCorrectCHar = char.IsLetter(t) || char.IsDigit(t);
                var isEmptyChar = "_-. ".Contains(t.ToString());
                if (!isCorrectCHar && !isEmptyChar)
                {
                    return true;
                }
            }

            return false;
        }

        public static string RemoveInvalidFileNameChars(string name)
        {
            // Keeps the remaining characters in their original order and drops only those in the
            // platform list, so the result may be empty.
            var invalidNameChars = Path.GetInvalidFileNameChars();
            var safeName = string.Empty;
            for (var i = 0; i < name.Length; i++)
            {
                if (!invalidNameChars.Contains(name[i]))
                {
                    safeName += name[i];
                }
            }
            return safeName;
        }

        /// <summary>
        /// Возвращает true, если имя файла не пустое и в нем есть недопустимые символы.
        /// </summary>
        public static bool IsValidFileName(string name)
        {
            // Null or empty gives false; "a?b" gives true on Windows.
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }
    }
}
