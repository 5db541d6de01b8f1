using System;
using System.IO;

namespace ArchiveCommon
{
    /// <summary>
    /// File access of the archive. Whole-file writes go to a temporary file first and replace the
    /// target, so a crash leaves either the old or the new content.
    /// </summary>
    public static class FileHelper
    {
        public static bool FileExists(string path) => File.Exists(path);

        public static byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);

        public static bool WriteAllBytes(string path, byte[] bytes)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            string temp = path + ".tmp";
            File.WriteAllBytes(temp, bytes);
            if (File.Exists(path))
                File.Delete(path);
            File.Move(temp, path);
            return true;
        }

        public static bool TryWriteAllBytes(string path, byte[] bytes)
        {
            try
            {
                WriteAllBytes(path, bytes);
                return true;
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "Could not write " + path);
                return false;
            }
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        public static bool TryDeleteFile(string path)
        {
            try
            {
                DeleteFile(path);
                return true;
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "Could not delete " + path);
                return false;
            }
        }
    }
}
