using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ConfigPathsProvider
    {
        public static string OldConfigFilePath { get; set; }
        /// <summary>The folder of the previous version's config storage (its plans by config id) under the data folder.</summary>
        public static string GetEcsdDirPath() => System.IO.Path.Combine(AppPaths.GetDataPath(), "ECSD");
    }
}
