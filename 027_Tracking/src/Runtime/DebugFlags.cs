/*
 * Reads debug switches from marker files in the current working directory: TRDEBUG turns debugging
 * on and its first line names a dump folder, while TRSINGLEGPU flags single-GPU mode.
 */
using System;
using System.IO;
using Tracking.Common;

namespace Tracking.Runtime
{
    public class DebugFlags
    {
        public static Tuple<bool, string> GetDebugFolder()
        {
            if (!File.Exists("TRDEBUG"))
                return new Tuple<bool, string>(false, string.Empty);

            string[] lines = File.ReadAllLines("TRDEBUG");
            // An empty TRDEBUG still returns true, but with a null path and no folder created.
            string dumpPath = lines.Length > 0 ? lines[0] : null;
            if (dumpPath != null)
                Directory.CreateDirectory(dumpPath); //< Создадим папку, если не существует.

            return new Tuple<bool, string>(true, dumpPath);
        }

        public static bool IsSingleGpu()
        {
            return File.Exists("TRSINGLEGPU");
        }
    }
}
