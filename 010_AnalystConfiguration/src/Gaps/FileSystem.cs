using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class FileSystem
    {
        // <gen>
        public static bool FileExists(object path) { throw new NotImplementedException(); }
        public static void WriteAllBytes(object combine, byte[] fileContent) { throw new NotImplementedException(); }
        public static byte[] ReadAllBytes(object planFilePath) { throw new NotImplementedException(); }
        public static void SaveData(string _filePath, object xBytes) { throw new NotImplementedException(); }
        public static object LoadData(string _filePath) { throw new NotImplementedException(); }
        public static void DeleteFile(string oldConfigPath) { throw new NotImplementedException(); }
        // </gen>
    }
}
