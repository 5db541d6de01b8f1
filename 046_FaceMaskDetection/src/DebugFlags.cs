/*
 * Checks marker files in the working directory: one turns on debug output and names a save folder,
 * the other asks for single-GPU mode.
 */
using System;
using System.IO;

namespace FaceMaskDetection
{
    static class DebugFlags
    {
        private const string MskDebugTagFn = "MSKDEBUG";
        private const string FrSGpuDebugTagFn = "FRSINGLEGPU";

        public static Tuple<bool, string> ReadDebugConfig()
        {
            var exist = File.Exists(MskDebugTagFn);
            if (!exist)
            {
                return new Tuple<bool, string>(false, string.Empty);
            }
            var lines = File.ReadAllLines(MskDebugTagFn);
            // The first line is taken as the save folder; an empty marker file still reports debug
            // as on, but with a null folder and nothing created.
            string saveDir = lines.Length > 0 ? lines[0] : null;
            if (saveDir != null)
            {
                Directory.CreateDirectory(saveDir);
            }
            return new Tuple<bool, string>(true, saveDir);
        }

        public static bool IsSingleGpuMode()
        {
            // Only the file's presence matters; its contents are never read.
            var exist = File.Exists(FrSGpuDebugTagFn);
            return exist;
        }
    }
}
