using System;
using System.Collections.Generic;
using System.IO;

namespace AppServices
{
    /// <summary>The client's own folders (config cache, site plan images) under its data folder.</summary>
    public static class AppPaths
    {
        /// <summary>The client's data folder (the user's local application data).</summary>
        public static string DataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Gardalor", "Client");

        public static string GetConfigCacheDirectory() => Path.Combine(DataDirectory, "ConfigCache");

        public static string GetPlansDirectory() => Path.Combine(DataDirectory, "Plans");
    }
}

namespace App.Archiving
{
    using Gardalor.ConfigProviding;

    /// <summary>Lookups over a system's site plans.</summary>
    public static class PlansCommonProcessor
    {
        /// <summary>The index of the plan showing the image; -1 when none does.</summary>
        public static int GetPlansIndexByImageId(Guid imageId, List<Plan> plans) =>
            plans == null ? -1 : plans.FindIndex(plan => plan.ImageId == imageId);
    }
}
