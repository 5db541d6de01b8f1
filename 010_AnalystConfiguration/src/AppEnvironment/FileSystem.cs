using System;
using System.IO;

namespace AppEnvironment
{
    /// <summary>File access of the config storage (plans, push settings).</summary>
    public static class FileSystem
    {
        public static bool FileExists(string path) => File.Exists(path);

        public static void WriteAllBytes(string path, byte[] content)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllBytes(path, content);
        }

        public static byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);

        public static void SaveData(string path, byte[] content) => WriteAllBytes(path, content);

        public static byte[] LoadData(string path) => File.ReadAllBytes(path);

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
