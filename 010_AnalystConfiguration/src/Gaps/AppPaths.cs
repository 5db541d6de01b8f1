using System.IO;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class AppPaths
    {
        // <gen>
        public static string GetCommonAppDataPath() { throw new NotImplementedException(); }
        public static string GetExecutablePath() { throw new NotImplementedException(); }
        public static string GetBackupsDirPath() { throw new NotImplementedException(); }
        public static string GetPreservedFilePath() { throw new NotImplementedException(); }
        public static string GetDataPath() { throw new NotImplementedException(); }
        public static dynamic GetDataDirectory() { throw new NotImplementedException(); }
        // </gen>
    }
}
