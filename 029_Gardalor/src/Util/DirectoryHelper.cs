using System;
using System.IO;

namespace Gardalor.Util
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Bytes of the files in the folder (and its subfolders when recursive); 0 when it does
        /// not exist.
        /// </summary>
        public static long GetDirectorySize(string path, bool recursive)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                return 0;
            long size = 0;
            foreach (var file in new DirectoryInfo(path).GetFiles("*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                size += file.Length;
            return size;
        }

        /// <summary>
        /// Deletes the folder with everything in it; false when that fails.
        /// </summary>
        public static bool TryDeleteDirectoryWithFiles(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
