/*
 * Reads debug switches from marker files in the current working directory. FRDEBUG turns on debug
 * mode and supplies the output directory on its first line, and FRSINGLEGPU turns on single-GPU
 * mode.
 */
using System;

namespace FaceRecognitionSupport
{
    public class StartupFlags
    {
        /// <summary>
        /// Checks if debug mode is on and returns output directory.
        /// </summary>
        /// <returns></returns>
        public static Tuple<bool, string> CheckDebugModeOn()
        {
            if (!System.IO.File.Exists("FRDEBUG"))
                return new Tuple<bool, string>(false, String.Empty);

            string[] strings = System.IO.File.ReadAllLines("FRDEBUG");
            // An empty FRDEBUG still turns debug mode on, but it returns a null directory and
            // nothing is created.
            string s = strings.Length > 0 ? strings[0] : null;
            if (s != null)
                System.IO.Directory.CreateDirectory(s);
            return new Tuple<bool, string>(true, s);
        }
        
        /// <summary>
        /// Checks if debug mode to use one GPUs is on.
        /// </summary>
        public static bool IsSingleGpuMode()
        {
            return System.IO.File.Exists("FRSINGLEGPU");
        }
    }
}
