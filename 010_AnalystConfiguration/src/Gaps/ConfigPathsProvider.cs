using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ConfigPathsProvider
    {
        // <gen>
        public static string OldConfigFilePath { get; set; }
        public static string GetEcsdDirPath() { throw new NotImplementedException(); }
        // </gen>
    }
}
