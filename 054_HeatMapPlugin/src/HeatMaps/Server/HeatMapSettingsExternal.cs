using HeatMaps.Logic;
using System;

namespace HeatMaps.Server
{
    /// <summary>
    /// Heat map settings for UI and client.
    /// </summary>
    [Serializable]
    [PIvZFiJVCxbvBblq5HLd]
    public class HeatMapSettingsExternal
    {
        public bool NeedToShowHeatMap { get; set; }
        public bool IsSaveHMData { get; set; }
        /// <summary>
        /// Showing the map starts off by default as bool; saving is also set to off explicitly.
        /// </summary>
        public HeatMapSettingsExternal()
        {
            IsSaveHMData = false;
        }
    };
}
