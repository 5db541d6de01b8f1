using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class FileSystem
    {
        // <gen>
        public static bool FileExists(dynamic path) { throw new NotImplementedException(); }
        public static void WriteAllBytes(dynamic combine, byte[] fileContent) { throw new NotImplementedException(); }
        public static byte[] ReadAllBytes(dynamic planFilePath) { throw new NotImplementedException(); }
        public static void SaveData(string _filePath, dynamic xBytes) { throw new NotImplementedException(); }
        public static dynamic LoadData(string _filePath) { throw new NotImplementedException(); }
        public static void DeleteFile(string oldConfigPath) { throw new NotImplementedException(); }
        // </gen>
    }
}
