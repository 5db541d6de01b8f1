/*
 * Reads debug mode once per process and caches it. With no FIREDEBUG file in the working directory
 * the result is false with an empty string. When the file is present the result is true, with its
 * first line as a directory that is created if needed.
 */
using System;
using System.IO;

namespace SmokeFirePlugins
{
    public class DebugModeProvider
    {
        private static Tuple<bool, string> _debugSettings;

        public static Tuple<bool, string> ReadDebugSettings()
        {
            if (_debugSettings != null)
            {
                return _debugSettings;
            }

            if (!File.Exists("FIREDEBUG"))
            {
                _debugSettings = new Tuple<bool, string>(false, string.Empty);
                return _debugSettings;
            }

            string[] lines = File.ReadAllLines("FIREDEBUG");
            // An empty file gives true with a null directory, and no directory is created.
            var debugDirectory = lines.Length != 0 ? lines[0] : null;

            if (debugDirectory != null)
            {
                Directory.CreateDirectory(debugDirectory);
            }

            _debugSettings = new Tuple<bool, string>(true, debugDirectory);

            return _debugSettings;
        }
    }
}
