using HeatMaps.Logic;
using HeatMaps.Server;

namespace HeatMapPlugin
{
    /// <summary>
    /// Converts internal server plugin's settings to heat map logic's settings.
    /// </summary>
    static class HeatMapSettingsMapper
    {
        /// <summary>
        /// Copies only the two flags; a null argument throws NullReferenceException.
        /// </summary>
        public static HeatMapChannelSpecificSettings ToChannelSettings(HeatMapSettingsExternal heatMapSettingsExternal)
        {
            return new HeatMapChannelSpecificSettings
            {
                NeedToShowHeatMap = heatMapSettingsExternal.NeedToShowHeatMap,
                IsSaveHMData = heatMapSettingsExternal.IsSaveHMData
            };
        }
    }
}
